/*
 * Returns the shared App.TODs dictionary itself, so edits through it change the app-wide data.
 */
using System;
using System.Collections.Generic;

namespace QuasaNor
{
    class TODs
    {
        public Dictionary<String,String> GetTODs()
        {
            return App.TODs;
        }
    }
}
