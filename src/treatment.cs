/*
 * Holds one editable text value and reports changes to it: setting Text raises PropertyChanged
 * through the handler field h and marks the current file as needing a save.
 */
using System.ComponentModel;

namespace QuasaNor
{
    class treatment : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler h;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { h += value; }
            remove { h -= value; }
        }

        public void onPropertyChanged(PropertyChangedEventArgs e)
        {

            if (h != null)
            {
                h(this, e);

            }
            // The save flag is set even with no handlers attached and even when Text is set to its
            // existing value; App.currentFileGlobals must not be null here.
            FileGlobals fGlobals = App.currentFileGlobals;

            fGlobals.NeedsSave = true;
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value;
            onPropertyChanged(new PropertyChangedEventArgs("Text"));
            }

        }

    

        }

       

  }
