/*
 * Holds a script's author, contact, title, header and footer strings as a bindable object. Every
 * property assignment, even one with an unchanged value, raises PropertyChanged through
 * onPropertyChanged, which also sets NeedsSave on App.currentFileGlobals, so any write marks the
 * file as needing a save. Clear resets the identity and contact fields to defaults and announces
 * each one.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace QuasaNor
{
    /// <summary>
    /// Until Clear or a setter runs, every field is null, because no constructor assigns them.
    /// </summary>
    class ScriptMetaData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing fields are written only by their setters and by Clear; the four address lines
        /// are independent, and none of the values is validated.
        /// </summary>
        private string authorName;
        private string contactAdress1;
        private string contactAdress2;
        private string contactAdress3;
        private string contactAdress4;
        private string contactTelephone;
        private string contactEmail;
        private string scriptTitle;
        private string episodeTitle;
        private string adaptedIndicator;
        private string oddPageHeader;
        private string evenPageHeader;
        private string oddPageFooter;
        private string evenPageFooter;

        /// <summary>
        /// Sets the author to "Anonymous", the title to "Untitled" and the episode and contact
        /// fields to empty strings, then raises one notification per reset field; AdaptedIndicator
        /// and the header and footer fields are left as they are.
        /// </summary>
        public void Clear()
        {
            // Fields are written directly, bypassing the setters, so the notifications below are
            // what tell bindings; each of the nine calls also sets NeedsSave, so a cleared script
            // counts as needing a save.
            authorName = "Anonymous";
            scriptTitle = "Untitled";
            episodeTitle = string.Empty;
            contactAdress1 = string.Empty;
            contactAdress2 = string.Empty;
            contactAdress3 = string.Empty;
            contactAdress4 = string.Empty;
            contactTelephone = string.Empty;
            contactEmail = string.Empty;
            // Notifications go out only after all fields are written, so a handler woken by the
            // first one already sees every reset value.
            onPropertyChanged(new PropertyChangedEventArgs("AuthorName"));
            onPropertyChanged(new PropertyChangedEventArgs("ScriptTitle"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactAdress1"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactAdress2"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactAdress3"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactAdress4"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactTelephone"));
            onPropertyChanged(new PropertyChangedEventArgs("ContactEmail"));
            onPropertyChanged(new PropertyChangedEventArgs("EpisodeTitle"));
        
        }
        /// <summary>
        /// App.currentFileGlobals must not be null, otherwise the assignment throws. NeedsSave is
        /// set even when no one subscribes to the event.
        /// </summary>
        public void onPropertyChanged(PropertyChangedEventArgs e)
        {
            // Subscribers are notified before NeedsSave is set, so a handler that reads NeedsSave
            // still sees its earlier value.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
            FileGlobals fileGlobals = App.currentFileGlobals;

            fileGlobals.NeedsSave = true;
        }
        /// <summary>
        /// Setters store the value as given, including null, with no equality check, so assigning
        /// the current value again still notifies and marks the file for saving.
        /// </summary>
        public string AuthorName
        {
            get
            {
                return authorName;
            }

            set
            {
                authorName = value;
                onPropertyChanged(new PropertyChangedEventArgs("AuthorName"));
            }
        }

        public string ContactAdress1
        {
            get
            {
                return contactAdress1;
            }

            set
            {
                contactAdress1 = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactAdress1"));
            }
        }

        public string ContactAdress2
        {
            get
            {
                return contactAdress2;
            }

            set
            {
                contactAdress2 = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactAdress2"));
            }
        }

        public string ContactAdress3
        {
            get
            {
                return contactAdress3;
            }

            set
            {
                contactAdress3 = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactAdress3"));
            }
        }

        public string ContactAdress4
        {
            get
            {
                return contactAdress4;
            }

            set
            {
                contactAdress4 = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactAdress4"));
            }
        }

        public string ContactTelephone
        {
            get
            {
                return contactTelephone;
            }

            set
            {
                contactTelephone = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactTelephone"));
            }
        }

        public string ContactEmail
        {
            get
            {
                return contactEmail;
            }

            set
            {
                contactEmail = value;
                onPropertyChanged(new PropertyChangedEventArgs("ContactEmail"));
            }
        }

        public string ScriptTitle
        {
            get
            {
                return scriptTitle;
            }

            set
            {
                scriptTitle = value;
                onPropertyChanged(new PropertyChangedEventArgs("ScriptTitle"));
            }
        }

        public string EpisodeTitle
        {
            get
            {
                return episodeTitle;
            }

            set
            {
                episodeTitle = value;
                onPropertyChanged(new PropertyChangedEventArgs("EpisodeTitle"));
            }
        }

        /// <summary>
        /// AdaptedIndicator and the four header and footer properties behave like the others but
        /// are not touched by Clear, so they survive a reset.
        /// </summary>
        public string AdaptedIndicator
        {
            get
            {
                return adaptedIndicator;
            }

            set
            {
                adaptedIndicator = value;
                onPropertyChanged(new PropertyChangedEventArgs("AdaptedIndicator"));
            }
        }
        /// <summary>
        /// Odd and even headers and footers are stored separately, with no fallback from one to the
        /// other.
        /// </summary>
        public string OddPageHeader
        {
            get
            {
                return oddPageHeader;
            }

            set
            {
                oddPageHeader = value;
                onPropertyChanged(new PropertyChangedEventArgs("OddPageHeader"));
            }
        }
        public string EvenPageHeader
        {
            get
            {
                return evenPageHeader;
            }

            set
            {
                evenPageHeader = value;
                onPropertyChanged(new PropertyChangedEventArgs("EvenPageHeader"));
            }
        }
        public string OddPageFooter
        {
            get
            {
                return oddPageFooter;
            }

            set
            {
                oddPageFooter = value;
                onPropertyChanged(new PropertyChangedEventArgs("OddPageFooter"));
            }
        }
        public string EvenPageFooter
        {
            get
            {
                return evenPageFooter;
            }

            set
            {
                evenPageFooter = value;
                onPropertyChanged(new PropertyChangedEventArgs("EvenPageFooter"));
            }
        }
    }
}
