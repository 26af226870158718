/*
 * GetCast returns the shared App.CastList instance itself, and Clear empties that same collection
 * in place, so every holder of it sees the change.
 */
using System.Collections.ObjectModel;

namespace QuasaNor
{
    class CastList
    {
        public ObservableCollection<CastMember> GetCast()
        {
            return App.CastList;
             
            
        }
        public void Clear()
        {
            ObservableCollection<CastMember> castList = App.CastList;
            castList.Clear();


        }
    }
}
