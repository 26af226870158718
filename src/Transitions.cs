/*
 * Returns the shared App.Transitions dictionary itself, so edits made through it reach every other
 * holder.
 */
using System;
using System.Collections.Generic;

namespace QuasaNor
{
    class Transitions
    {        
        public  Dictionary<String, String> GetTransitions()
        {
         
            return App.Transitions;



        }
    }
}
