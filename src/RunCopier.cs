using System.Windows.Documents;

namespace QuasaNor
{
    class RunCopier
    {
        /// <summary>
        /// A new Run with the source's text, weight, style and decorations.
        /// </summary>
        public Run CopyRun(Run r)
        {
            Run tempR = new Run(r.Text);
            tempR.FontWeight = r.FontWeight;
            tempR.FontStyle = r.FontStyle;
            tempR.TextDecorations = r.TextDecorations;
            return tempR;
        }
    }
}
