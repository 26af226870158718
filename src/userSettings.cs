/*
 * Gives the rest of the program named access to the stored application settings. Each property
 * reads or writes the matching entry of one shared Properties.Settings object. The backup and save
 * folders, last location, paper size, format, font size and first-use flag can be both read and
 * changed. The followH, followD, followN and followC strings, the card height, the dictionary and
 * the prediction list can only be read.
 */
using System;

namespace QuasaNor
{
    /// <summary>
    /// The user's settings, read from and written to Properties.Settings.Default; Save keeps them
    /// for the next session.
    /// </summary>
    class userSettings
    {
        /// <summary>
        /// Taken once, when a userSettings is made. Every property and Save below work on this same
        /// object, so a value changed through a setter is what Save writes out.
        /// </summary>
        Properties.Settings settings = Properties.Settings.Default;

        public String BackupFolder
        {
            get { return settings.backupFolder; }
            set { settings.backupFolder = value; }
        }

        public String LastSaveFolder
        {
            get { return settings.LastSaveFolder; }
            set { settings.LastSaveFolder = value; }
        }

        public double LastLocation
        {
            get { return settings.LastLocation; }
            set { settings.LastLocation = value; }
        }

        public String LastPaperSizeUsed
        {
            get { return settings.LastPaperSizeUsed; }
            set { settings.LastPaperSizeUsed = value; }
        }

        public String LastFormatUsed
        {
            get { return settings.LastFormatUsed; }
            set { settings.LastFormatUsed = value; }
        }

        public bool firstUse
        {
            get { return settings.firstUse; }
            set { settings.firstUse = value; }
        }

        public double LastFontSize
        {
            get { return settings.LastFontSize; }
            set { settings.LastFontSize = value; }
        }

        /// <summary>
        /// From here on the properties have getters only, so this class reads these values but
        /// never changes them.
        /// </summary>
        public String followH
        {
            get { return settings.followH; }
        }

        public String followD
        {
            get { return settings.followD; }
        }

        public String followN
        {
            get { return settings.followN; }
        }

        public String followC
        {
            get { return settings.followC; }
        }

        public double castCardHeight
        {
            get { return settings.castCardHeight; }
        }

        public String dictionary
        {
            get { return settings.dictionary; }
        }

        public System.Collections.Specialized.StringCollection PredictList
        {
            get { return settings.PredictList; }
        }

        public void Save()
        {
            settings.Save();
        }
    }
}
