/*
 * Returns the dictionary held in App.Titles as it is, with no filtering.
 */
using System.Collections.Generic;


namespace QuasaNor
{
    class Titles
    {
        public Dictionary<string, string> GetTitles()
        {
            return App.Titles;
        }
    }
}
