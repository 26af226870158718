/*
 * Holds one cast member's text fields for data binding. Every setter stores the new value and then
 * calls onPropertyChanged with the property's name, which both notifies listeners and marks the
 * current file as needing a save.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace QuasaNor
{
    class CastMember : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The save flag is set only when at least one handler is attached, so changes made before
        /// anything subscribes leave NeedsSave untouched.
        /// </summary>
        public void onPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
                // App.currentFileGlobals must be non-null whenever a listener exists, or this
                // assignment throws.
                FileGlobals CurrentFileGlobals = App.currentFileGlobals;
                CurrentFileGlobals.NeedsSave = true;
            }
        }

        private string shortname;
        /// <summary>
        /// Setting the same value again still raises the event and marks the file dirty.
        /// </summary>
        public string ShortName
        {
            get { return shortname; }
            set {
                shortname = value;
                onPropertyChanged(new PropertyChangedEventArgs("ShortName"));
            }
        }

        private string longname;
        public string LongName
        {
            get { return longname; }
            set {
                longname = value;
                onPropertyChanged(new PropertyChangedEventArgs("LongName"));
            }
        }

        private string gender;
        public string Gender
        {
            get { return gender; }
            set {
                gender = value;
                onPropertyChanged(new PropertyChangedEventArgs("Gender"));
            }
        }

        private string age;
        public string Age
        {
            get { return age; }
            set {
                age = value;
                onPropertyChanged(new PropertyChangedEventArgs("Age"));
            }
        }

        private string notes;
        public string Notes
        {
            get { return notes; }
            set {
                notes = value;
                onPropertyChanged(new PropertyChangedEventArgs("Notes"));
            }
        }
    }
}
