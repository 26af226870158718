/*
 * Hands callers the shared FreeNote collection kept on App, by reference.
 */
using System.Collections.ObjectModel;


namespace QuasaNor
{
    class CurrentFreenotes
    {
        public ObservableCollection<FreeNote> GetFreeNotes ()
        {
            return App.FreeNotes;
        }
    }
}
