/*
 * Returns whatever object App.Treatment holds at the moment of the call.
 */
using System.Windows.Controls;
using QuasaNor;

namespace QuasaNor
{
    class currentTreatment
    {
        public treatment getValue()
        {
            return App.Treatment;
        }

    }

}
