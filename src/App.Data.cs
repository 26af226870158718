using QuasaNor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using C1.WPF.SpellChecker;

namespace QuasaNor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // The main collections of the data used throughout the run-time
        internal static ObservableCollection<ScenePart> CurrentScript = new ObservableCollection<ScenePart>();
        internal static ObservableCollection<CastMember> CastList = new ObservableCollection<CastMember>();
        public static Dictionary<String, String> Locations = new Dictionary<String, String>();
        internal static Dictionary<String, String> TODs = new Dictionary<String, String>();
        internal static Dictionary<String, String> Transitions = new Dictionary<String, String>();
        internal static Dictionary<String, String> Titles = new Dictionary<String, String>();
        internal static ObservableCollection<PlotNote> PlotNotes = new ObservableCollection<PlotNote>();
        internal static ObservableCollection<FreeNote> FreeNotes = new ObservableCollection<FreeNote>();
        internal static ScriptMetaData MetaData = new ScriptMetaData();
        internal static treatment Treatment = new treatment();

        // the buffers        
        internal static Stack<changeUnit> undoBuffer = new Stack<changeUnit>();
        internal static Stack<changeUnit> redoBuffer = new Stack<changeUnit>();

        // any easy way to record the settings of the loaded file - for use with formatting.
        internal static Dictionary<String, String> FileMetadata = new Dictionary<String, String>();
        
        // are we in the middle of loading a file
        internal static bool fileLoading = false;
        // diagnostics. Give me a D
        internal static int diagMode = 1;
        internal static FileGlobals currentFileGlobals = new FileGlobals();
        internal static userSettings globalUserSettings = new userSettings();

        //for command-line passing a script, for integration with other programs
        public static string mArg = String.Empty;

        /// <summary>
        /// Only the first argument is kept, as the script to open. Base OnStartup is not called
        /// here.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                mArg = e.Args[0];
            }
        }

        

        // follow patterns for magical behaviours
        internal static String FollowH, FollowD, FollowN, FollowC;

        internal static String lastWordFound, quickLastWordFound;

        // is this copy of PSW registered
        public static bool isAvailable = false;

        /// <summary>
        /// A static list of cast names shared across the application.
        /// </summary>
        public static Collection<string> preBoundCastList = new Collection<string>();
    }
}
