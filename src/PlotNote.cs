/*
 * Holds one plot note's text, caret position, checked flag and background brush, and raises
 * PropertyChanged from every setter so bound views update. Each notification also marks the
 * current file as needing a save, so any edit made through these setters flags unsaved work.
 */
using System.ComponentModel;
using System.Windows;

namespace QuasaNor
{
    class PlotNote : INotifyPropertyChanged
    {
       
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The event is raised and NeedsSave is set on App.currentFileGlobals only when at
            /// least one handler is attached, so setting properties on a note that nothing is bound
            /// to leaves the file's save flag untouched.
            /// </summary>
            public void onPropertyChanged(PropertyChangedEventArgs e)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, e);

                    FileGlobals fileState = App.currentFileGlobals;
                    fileState.NeedsSave = true;
                }
            }

            private string noteText;
            public string NoteText
            {
                get { return this.noteText; }
                set
                {
                    this.noteText = value;
                    // No setter checks for an unchanged value, so assigning the same text again
                    // still notifies and still marks the file for saving.
                    onPropertyChanged(new PropertyChangedEventArgs("NoteText"));
                }
            }

            private int caretPosition;
            public int CaretPosition
            {
                get { return this.caretPosition; }
                set
                {
                    this.caretPosition = value;
                    onPropertyChanged(new PropertyChangedEventArgs("CaretPosition"));
                }
            }

            private bool noteChecked;
            public bool NoteChecked
            {
                get { return this.noteChecked; }
                set
                {
                    this.noteChecked = value;
                    onPropertyChanged(new PropertyChangedEventArgs("NoteChecked"));
                }
            }

            private System.Windows.Media.Brush backgroundColor;
            public System.Windows.Media.Brush BackGroundColor
            {
                get { return this.backgroundColor; }
                set
                {
                    this.backgroundColor = value;
                    onPropertyChanged(new PropertyChangedEventArgs("BackGroundColor"));
                }
            }
    }
}
