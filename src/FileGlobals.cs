using System;
using System.ComponentModel;
using System.Windows;

namespace QuasaNor
{
    class FileGlobals : INotifyPropertyChanged
    {
        // Basic boilerplate code to support Raising Property Changed
        public event PropertyChangedEventHandler PropertyChanged;

        // Basic boilerplate code to notify any UI elements that the value has changed.
        public void onPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null, and calling it would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        private Boolean needsSave;

        public Boolean NeedsSave
        {
            get { return needsSave; }
            set
            {
                needsSave = value;
                // Raised on every set, even when the value is unchanged.
                onPropertyChanged(new PropertyChangedEventArgs("NeedsSave"));
            }
        }
    }

    /// <summary>
    /// The currentFileGlobals class is used as a vehicle to obtain programattic access of the current FileGlobals;
    /// a class which is bound to the View (XAML).
    /// </summary>
    class currentFileGlobals
    {
        /// <summary>
        /// Provides a way to access the current FileGlobal object containing the member variables that store the content of the current screenplay.
        /// </summary>
        /// <returns> The method returns copy of the currentFileGlobals object.</returns>
        public FileGlobals GetScript()
        {
            // Hands back whatever App.currentFileGlobals holds when called; this class keeps no
            // state of its own.
            return App.currentFileGlobals;
        }
    }

}
