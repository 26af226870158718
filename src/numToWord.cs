/*
 * Turns an integer into its English word for 1 to 20 and into its plain decimal digits for
 * anything else, storing the result in word when the object is built; e.g. 7 gives "Seven" and 21
 * gives "21".
 */
namespace QuasaNor
{
    class numToWord
    {
        public numToWord(int num)
        {

            switch (num)
            {
                case 1:
                    word = "One";
                    break;
                case 2:
                    word = "Two";
                    break;
                case 3:
                    word = "Three";
                    break;
                case 4:
                    word = "Four";
                    break;
                case 5:

                    word = "Five";
                    break;
                case 6:
                    word = "Six";
                    break;
                case 7:

                    word = "Seven";
                    break;
                case 8:
                    word = "Eight";
                    break;
                case 9:
                    word = "Nine";
                    break;
                case 10:
                    word = "Ten";
                    break;

                case 11:

                    word = "Eleven";
                    break;
                case 12:
                    word = "Twelve";
                    break;
                case 13:
                    word = "Thirteen";
                    break;
                case 14:
                    word = "Fourteen";
                    break;
                case 15:

                    word = "Fifteen";
                    break;
                case 16:
                    word = "Sixteen";
                    break;
                case 17:

                    word = "Seventeen";
                    break;
                case 18:
                    word = "Eighteen";
                    break;
                case 19:
                    word = "Nineteen";
                    break;
                case 20:
                    word = "Twenty";
                    break;

                // Zero, negatives and numbers above 20 fall through to ToString, so 0 gives "0"
                // and 100 gives "100", not a word.
                default:
                    word = num.ToString();
                    break;
            }
        }
        /// <summary>
        /// Holds the constructor's result; its setter is public, so callers can overwrite it after
        /// construction.
        /// </summary>
        public string word { get; set; }
    }
}
