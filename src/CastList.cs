using System.Collections.ObjectModel;

namespace QuasaNor
{
    class CastList
    {
        public ObservableCollection<CastMember> GetCast()
        {
            ObservableCollection<CastMember> castList = App.CastList;

            
            return castList;
             
            
        }
        public void Clear()
        {
            ObservableCollection<CastMember> castList = App.CastList;
            castList.Clear();


        }
    }
}
