/*
 * Holds a free note's text and background brush; each setter stores the value and raises
 * PropertyChanged with its property name, which also flags the current file for saving.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;

namespace QuasaNor
{
    class FreeNote : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NeedsSave is set only inside the null check, so with no subscribers a change is stored
        /// but the file is not marked dirty.
        /// </summary>
        public void onPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
                FileGlobals CurrentFileGlobals = App.currentFileGlobals;
                CurrentFileGlobals.NeedsSave = true;
            }
        }

        private string noteText;
        public string NoteText
        {
            get { return noteText; }
            set{
                noteText = value;
                onPropertyChanged(new PropertyChangedEventArgs("NoteText"));
            }
        }

        private Brush backgroundColor;
        public Brush BackGroundColor
        {
            get { return backgroundColor; }
            set {
                backgroundColor = value;
                onPropertyChanged(new PropertyChangedEventArgs("BackGroundColor"));
            }
        }
    }
}
