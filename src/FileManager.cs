/*
 * Keeps scripts on disk in a tagged text layout and moves them in and out of the shared App
 * collections: a format marker, a <gen> block of script info, treatment, notes and cast, then a
 * <data> block of <sp type=...> parts. Load reads a file, can convert the older '<gen>'-first
 * layout with upgradeScript, and passes the text to loadScript, which cuts sections out with
 * getTag. Save writes the same sections in that order, with rich text as a bare XAML paragraph
 * list that loadScript wraps in a Section. New resets the shared state, backup saves a timestamped
 * copy through Save, and Replace and Find search the scene parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;
using C1.WPF.RichTextBox;
using Microsoft.Win32;
using System.IO;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Data;
using System.Drawing;
using forms = System.Windows.Forms;
using System.Printing;
using System.Windows.Xps;
using System.Drawing.Printing;


//
// FileManager class - handles file IO for the script, also contains
//          functions for finding and replacing text in scene parts
//      

namespace QuasaNor   
{
    /// <summary>
    /// Apart from FileName, the class keeps no script data of its own: every method reads or
    /// replaces the shared collections and settings on App, so separate instances, such as the one
    /// New creates to save, all act on the same script.
    /// </summary>
    class FileManager
    {
        /// <summary>
        /// Backing field for FileName. The load, save and backup methods keep the current script's
        /// name in App.FileMetadata under the key filename instead of here.
        /// </summary>
        String fileName;
        public String FileName
        {
            get { return (fileName); }
            set
            { fileName = value; }
        }

        //
        // Loads a named file into the current structure ObservableCollection
        // filenames must be passed as the full path and filename.
        public String Load(String fname)
        {
            // Loads a script file and returns "ok", or an empty string when nothing was loaded. An
            // empty name returns at once, before any state is touched; a null name throws on the
            // Length check.
            if (fname.Length == 0) return "";

            // App.fileLoading is raised for the whole parse and lowered again both in the
            // loadScript failure path and before the final return.
            App.fileLoading = true;

            String fileDetails = String.Empty;

            // The reader is created before the try, so a missing or locked file raises out of Load
            // itself. Only a failure while reading is caught; fileDetails then stays empty, which
            // later fails loadScript's data marker check and is reported as an invalid format.
            StreamReader sr = new StreamReader(fname);
            try
            {
                fileDetails = sr.ReadToEnd();                       // open and read the file
            }
            catch
            {
                MessageBox.Show("File is not in a valid format");
            } 
            sr.Dispose();

            String fileFormat = String.Empty;
            // Format detection works on the prefix alone. Text starting with the 2.0 marker, or
            // with any other '<fileformat>' marker, loads as it is; text starting with '<gen>' is
            // the older layout; anything else also goes straight to loadScript, which rejects it
            // unless both data markers are present.
            if (!fileDetails.StartsWith("<fileformat>2.0</fileformat>"))                          // make sure the file format is correct
            {
                if ( !fileDetails.StartsWith("<fileformat>"))
                {
                    if (fileDetails.StartsWith("<gen>"))
                    {
                        fileFormat = "pre2.0";
                    }
                }
            }
            
            if (fileFormat != String.Empty)              // if pre 2.0 version then offer to upgrade it
            {
                // Answering No passes the older text unchanged to loadScript, which reads whatever
                // of it matches the current tag names.
                MessageBoxResult res = MessageBox.Show("You have selected a script with an earlier file format, do you want to upgrade it to the latest format?",
                        "", MessageBoxButton.YesNo);

                if (res == MessageBoxResult.Yes)
                {
                    // Emptying the name means the upgraded script is recorded with an empty
                    // filename, so a later Save("") finds no usable name and asks for one rather
                    // than overwriting the older-format file.
                    fname = String.Empty;
                    switch (fileFormat)
                    {
                        case "pre2.0":
                            fileDetails = upgradeScript(fileDetails);
                            // upgradeScript reports problems by returning text that starts with
                            // 'Error:' instead of throwing, so success is judged by that prefix.
                            if (fileDetails.StartsWith("Error:"))
                            {
                                MessageBox.Show("Upgrade failed. "+fileDetails,"",MessageBoxButton.OK);
                                return "";
                            }
                            break;
                    }
                }
            }

            // ******************
            //  Load File

            Dictionary<string,string> fileMetaData = App.FileMetadata;
            // The metadata, including the remembered filename, is emptied before parsing and is
            // filled again only once loadScript has returned normally.
            fileMetaData.Clear();

            if(fileMetaData.ContainsKey("filename"))
            {
                fname = fileMetaData["filename"];    
            }
           
            try
            {
                try
                {
                    loadScript(fileDetails);
                }
                catch
                {
                    // The script is not tied to this file, so a save asks for a name rather
                    // than overwriting it.
                    MessageBox.Show("File is not in a valid format");
                    App.fileLoading = false;
                    return "";
                }
            }
            catch
            {
                MessageBox.Show("Incorrect file structure");
            }
           

            App.fileLoading = false;

            // fname cannot be null here, because a null name already threw at the top, so the
            // loaded name, or the empty name set by an upgrade, is always stored under filename.
            if (fname != null)       // if the filename is not null after loading then add it to the saved filenames list
            {
                if (fileMetaData.ContainsKey("filename"))
                {
                    fileMetaData["filename"] = fname;
                }
                else
                {
                    fileMetaData.Add("filename", fname);
                }
            }

            return "ok";
        }

        /// <summary>
        /// Replaces the whole in-memory script from tagged text: metadata, treatment, plot notes,
        /// free notes, cast, then the scene parts inside &lt;data&gt;. Sections are found with
        /// getTag, which takes the first opening and first closing tag of a name, and each list is
        /// split on its element's opening tag. A missing data marker throws FormatException before
        /// anything is cleared; Load catches it.
        /// </summary>
        public void loadScript(string s)
        {
            // Forces a full collection, waits for pending finalizers, then collects again so
            // objects released by those finalizers are reclaimed too, all before the old script's
            // collections are replaced.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            // Both data markers must be present. Without them the method throws before clearing
            // anything, so the current script stays as it was.
            if (!s.Contains("<data>")) throw new FormatException("No <data> marker");      // make sure there is a minimum effort at the right format
            if (!s.Contains("</data>")) throw new FormatException("No </data> marker");

            Regex r;
            string[] lines;
            string dat, str;

            //
            //  Clean start
            //

            ChangeManager cm = new ChangeManager();     // clear undo/redo buffers
            cm.clear();

            Collection<String> preBoundCastList = App.preBoundCastList;
            // This list is cleared here and refilled with the short name of each member kept from
            // <cast>; speakers added later from dialog parts go into the cast list only, not into
            // this one.
            if (preBoundCastList.Count > 0)
            {
                preBoundCastList.Clear();
            }

            //
            // get script meta data
            //

            ScriptMetaData md = App.MetaData;
            // getTag returns an empty string for a missing tag, so an absent field simply becomes
            // empty rather than failing the load.
            md.AuthorName        = getTag(s, "<author>");
            md.ContactAdress1    = getTag(s, "<contact1>");
            md.ContactAdress2    = getTag(s, "<contact2>");
            md.ContactAdress3    = getTag(s, "<contact3>");
            md.ContactAdress4    = getTag(s, "<contact4>");
            md.ContactTelephone  = getTag(s, "<contacttelephone>");
            md.ContactEmail      = getTag(s, "<contactemail>");
            md.ScriptTitle       = getTag(s, "<scripttitle>");
            md.EpisodeTitle      = getTag(s, "<episodetitle>");
            md.OddPageHeader     = getTag(s, "<oddheader>");
            md.OddPageFooter     = getTag(s, "<oddfooter>");
            md.EvenPageHeader    = getTag(s, "<evenheader>");
            md.EvenPageFooter    = getTag(s, "<evenfooter>");
            md.AdaptedIndicator  = getTag(s, "<adapted>");


            // Empty title and author fall back to fixed defaults, so a script saved with both
            // blank reloads as Untitled by Anonymous.
            if (md.ScriptTitle.Length == 0)
            {
                md.ScriptTitle = "Untitled";
            }

            if (md.AuthorName.Length == 0)
            {
                md.AuthorName = "Anonymous";
            }
                    
                

            //
            // get treatment

            treatment t = App.Treatment;

            // Only a script that has a treatment element replaces the treatment text; otherwise
            // the treatment from the previous script stays in App.Treatment.
            if (s.Contains("<treatment>"))
            {
                t.Text = getTag(s, "<treatment>");
            }


            // ****************************
            // get plot notes
            // ****************************

            ObservableCollection<PlotNote> plotNotes = App.PlotNotes;
            plotNotes.Clear();

            // A missing <plotnotes> section gives an empty string, whose split is a single empty
            // piece and adds no notes. Splitting '<note><notetext>A</notetext>...</note><note>...'
            // gives an empty first piece, then one piece per note, each still ending in '</note>',
            // which getTag ignores.
            str = getTag(s, "<plotnotes>");
            r = new Regex("<note>");
            lines = r.Split(str);
            PlotNote plotNote;
            string backGround;

            foreach (String item in lines)
            {
                if (item.Length > 0)
                {
                    plotNote = new PlotNote();
                    plotNote.NoteText = getTag(item, "<notetext>");
                    backGround = getTag(item, "<background>");
                    // An empty background leaves the note's brush at the PlotNote default.
                    // Otherwise BrushConverter parses the text, for example '#FFC6D9F1', the ARGB
                    // form that Save writes from the brush.
                    if (backGround != "")
                    {
                        plotNote.BackGroundColor = new BrushConverter().ConvertFromString(backGround) as SolidColorBrush;
                    }
                    plotNotes.Add(plotNote);
                }
            }

            // ***********************
            // get free notes
            // ***********************

            ObservableCollection<FreeNote> freeNotes = App.FreeNotes;
            freeNotes.Clear();

            // Free notes are read exactly like the plot notes above, into App.FreeNotes.
            str = getTag(s, "<freenotes>");
            r = new Regex("<note>");
            lines = r.Split(str);
            FreeNote freeNote;
            string freebackGround;
            
            foreach (String item in lines)
            {
                if (item.Length > 0)
                {
                    freeNote = new FreeNote();
                    freeNote.NoteText = getTag(item, "<notetext>");
                    freebackGround = getTag(item, "<background>");
                    if (freebackGround != "")
                    {
                        freeNote.BackGroundColor = new BrushConverter().ConvertFromString(freebackGround) as SolidColorBrush;
                    }
                    freeNotes.Add(freeNote);
                }
            }

            // *********************
            //   get cast list
            // *********************

            ObservableCollection<CastMember> castList = App.CastList;
            castList.Clear();

            str = getTag(s, "<cast>");
            r = new Regex("<castmember>");
            lines = r.Split(str);

            foreach (String item in lines)
            {
                if (item.Length > 0)
                {
                    // A piece that is exactly 'error', in any case, stops reading the cast, so any
                    // members after it are not loaded.
                    if (item.ToLower() == "error")
                    {
                        break;
                    }

                    CastMember cs = new CastMember();
                    cs.ShortName  = getTag(item, "<shortname>");
                    cs.ShortName  = cs.ShortName.Trim();
                    cs.LongName   = getTag(item, "<longname>");
                    cs.Gender     = getTag(item, "<gender>");
                    cs.Age        = getTag(item, "<age>");
                    cs.Notes      = getTag(item, "<notes>");

                    // prevent duplicate cast names
                    bool duplicate = false;

                    // Short names are trimmed first, so a name of only spaces counts as empty.
                    // Empty names and names already in the list are dropped, keeping the first
                    // occurrence: pieces with 'BOB', ' BOB ' and '' load as a single BOB.
                    if (cs.ShortName.Length < 1)
                    {
                        duplicate = true;
                    }

                    foreach (CastMember cc in castList)
                    {
                        if (cc.ShortName == cs.ShortName)
                        {
                            duplicate = true; 
                        }
                    }
                    if (!duplicate)                             // not a duplicate, so add it to the list
                    {
                        castList.Add(cs);
                        // Each kept member's short name is also added to the pre-bound list, so
                        // the two stay in the same order.
                        preBoundCastList.Add(cs.ShortName);
                    }
                }
            }
            
    

            // ************************
            //  Get Script Data
            // ************************

            // get all the <sp  elements into an array

            str = getTag(s, "<data>");
            // Every part in <data> begins '<sp type=' followed by its type letter, so after the
            // split each piece starts with that letter: '<sp type=h><location>INT</location>...'
            // yields 'h><location>INT</location>...'.
            r = new Regex("<sp type=");          // split up the input
            Array.Clear(lines, 0, lines.Length);
            lines = r.Split(str);

            // Pieces whose first character is not one of these letters, such as any text before
            // the first part, are skipped without error.
            String typeChars = "hndc";          // lookup for permitted letters

            ObservableCollection<ScenePart> currentScript = App.CurrentScript;                  
            currentScript.Clear();

            // Each lookup list is reset to its built-in entries and then grows with every new
            // value met in the parts; key and value are always the same string.
            Dictionary<string, string> locationList = App.Locations;
            locationList.Clear();
            locationList.Add("INT", "INT");
            locationList.Add("EXT", "EXT");

            Dictionary<string, string> titlesList = App.Titles;
            titlesList.Clear();
            
            Dictionary<string, string> todList = App.TODs;
            todList.Clear();
            todList.Add("DAY", "DAY");
            todList.Add("NIGHT", "NIGHT");

            Dictionary<string, string> transList = App.Transitions;
            transList.Clear();
            transList.Add("CUT TO:", "CUT TO:");
            transList.Add("FADE IN", "FADE IN");
            transList.Add("FADE OUT", "FADE OUT");
            transList.Add("FTB", "FTB");
            
           

            // have to reset
            Application.Current.Properties["fileLoading"] = "true";            // set a flag to indicate load process

            // Scene headers are numbered 1, 2, 3 in file order, ignoring any number stored in the
            // file; renumberScenes applies the same rule later.
            int sceneCount = 1;            // scene count, used to allow increment of scene numbers during load process

            // Stored rich text is this XAML Section wrapped around the file's paragraph list. Save
            // strips the wrapper again with getParagraphList, so the two forms must stay in step.
            string header = "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xml:space=\"preserve\">";

            // The total counts every split piece, including an empty leading piece, and the bar
            // advances once per piece whether or not it becomes a part.
            int toDo = lines.GetLength(0);

            progBar progress = new progBar(0,toDo);

            double doneSoFar = 0;
                
            foreach (String item in lines)              // iterate through the collection
            {
                progress.setValue(doneSoFar += 1);

                if (item.Length > 0)
                {
                    str = item.Substring(0, 1);         // ScenePart type (ScriptPartType char field)

                    if (typeChars.Contains(str))        // valid typeChar
                    {
                        ScenePart sp = new ScenePart();

                        switch (str)
                        {
                            case "h":
                                sp.Type = "Scene Header";
                                sp.Location = getTag(item, "<location>");
                                dat = getTag(item, "<title>");
                                string tod = getTag(item, "<lighting>");
                                string startOfActCheck = getTag(item, "<actstart>");
                                sp.SceneHeader = dat;
                                sp.TOD = tod;
                                // The act marker is kept only as the exact text 'Start of Act';
                                // any other value, including a difference in case, becomes empty.
                                if (startOfActCheck != "Start of Act") startOfActCheck = "";
                                sp.ActStart = startOfActCheck;
                                sp.SceneNumber = sceneCount.ToString();
                                sceneCount += 1;

                                // Because keys equal values, ContainsValue works as a key check,
                                // so Add never meets a duplicate key here. An empty lighting or
                                // title is added once as an empty entry.
                                if (!todList.ContainsValue(tod))
                                {
                                    todList.Add(tod, tod);
                                }

                                if (!titlesList.ContainsValue(dat))
                                {
                                    titlesList.Add(dat, dat);
                                }

                                break;

                            case "n":
                                sp.Type = "Stage Direction";
                                String ds = getTag(item, "<desc>");

                                        // we are accepting straight c1 types as string here!!!
                                string rbSD = header + ds + "</Section>";
                                sp.SceneDirection = rbSD;
                                break;

                            case "d":
                                sp.Type = "Dialog";
                                // The speaker name is trimmed, and a name not yet in the cast is
                                // added as a member with only ShortName set.
                                String name = getTag(item, "<name>");
                                name = name.Trim();
                                sp.CharacterName = name;

                                // check the castlist for this speaking part, to see whether we need to add it
                                CastMember cd = new CastMember();
                                cd.ShortName = name;
                                bool isInList = false;


                                foreach(CastMember cc in castList)
                                {
                                    if (cc.ShortName == name)
                                    {
                                        isInList = true;
                                    }
                                }

                                if (!isInList)
                                {
                                    castList.Add(cd);
                                }

                                string lineDir = getTag(item, "<direction>");
                                String dial = getTag(item, "<line>");

                                if (lineDir.Length > 1)
                                {
                                    string rbD = header + dial + "</Section>";
                                    sp.Dialog = rbD;
                                }
                                else
                                {
                                    string rbD = header + dial + "</Section>";
                                    sp.Dialog = rbD;
                                }

                                break;

                            case "c":

                                sp.Type = "Transition";
                                String dir2 = getTag(item, "<dir>");
                                sp.Transition = dir2;

                                if (!transList.ContainsValue(dir2))
                                {
                                    transList.Add(dir2, dir2);
                                }


                                break;

                        }

                        currentScript.Add(sp);          // add it to the collection   
                    
                    }
                }
            }

            progress.End();

            Application.Current.Properties["fileLoading"] = "false";            // clear load flag

            // set the save and undo flags 

            FileGlobals filedat = App.currentFileGlobals;
            // A freshly loaded script counts as saved, so NeedsSave is cleared once all parts are
            // in place.
            filedat.NeedsSave = false;
           
            // The view scrolls to the offset kept in user settings. If no element named lbScroller
            // is found, or the call fails, the exception is swallowed and the view stays where it
            // is.
            ScrollViewer mainLBScroller = (ScrollViewer)Application.Current.MainWindow.FindName("lbScroller");

            userSettings sc = new userSettings();

            // scroll to saved location
            try
            {
                mainLBScroller.ScrollToVerticalOffset(sc.LastLocation);
            }
            catch
            {

            }
        }


        //
        // renumber the scenes - this is an optimised conversion which does not use C1RTB, the standard requires parsing ALL the html to renumber
        //
        public void renumberScenes()
        {
            // Walks the shared script in order and gives each Scene Header the next number as
            // text, leaving other parts alone: header, dialog, header, transition, header become
            // 1, none, 2, none, 3.
            ObservableCollection<ScenePart> currentScript = App.CurrentScript;
              
            int scene = 1;

            foreach (ScenePart sp in currentScript)
            {
                if (sp.Type == "Scene Header")
                {
                    sp.SceneNumber = scene.ToString();

                    scene++;
                }
            }
        }



        //
        // upgrade pre 2.0 script file (up to v1.53)
        //
        //
        public String upgradeScript(String os)
        {
            // Rebuilds an older '<gen>' script in the 2.0 layout and returns the new text, or text
            // starting 'Error:' for Load to show. The old sections are cut out first with getTag,
            // then each is reshaped and appended to os1 in the order loadScript reads them.
            String meta = getTag(os, "<scriptinfo>");

            if (meta == "Error")
            {
                return "Error: Incorrect <scriptinfo> tag";
            }

            String theme = getTag(os, "<theme>");

            if (theme == "Error")
            {
                return "Error:Incorrect <theme> tag";
            }

            String syn = getTag(os, "<synopsis>");

            if (syn == "Error")
            {
                return "Error:Incorrect <synopsis> tag";
            }

            String loc = getTag(os, "<scriptlocation>");
            if (loc == "Error")
            {
                return "Error:Incorrect <scriptLocation> tag";
            }

            String str = getTag(os, "<plotnotes>");
            if (str == "Error")
            {
                return "Error:Incorrect <plotNotes> tag";
            }

            String noteDat = getTag(os, "<freenotes>");
            if (noteDat == "Error")
            {
                return "Error:Incorrect <freeNotes> tag";
            }

            String cast = getTag(os, "<cast>");
            if (cast == "Error")
            {
                return "Error:Incorrect <castList> tag";
            }

            String dat = getTag(os, "<data>");
            if (dat == "Error")
            {
                return "Error:Incorrect <data> tag";
            }


            //
            // v1.54 start of upgrade
            //
            // new structure for v1.60 --- preliminary <fileformat>2.0</fileformat> prefix added

            StringBuilder os1 = new StringBuilder();
            // The result opens with the same current format marker that Save writes.
            os1.Append("<fileformat>2.0</fileformat>");
            os1.Append("<gen>");         // note this must remain the FIRST element for validity backwards compatibility

            // The old <scriptinfo> block is copied as it stands, with theme, synopsis and
            // location. loadScript searches the whole text, so any author or contact fields inside
            // it are picked up only if they use the current tag names.
            os1.Append("<scriptinfo>" + meta + "</scriptinfo>");
            os1.Append("<theme>" + theme + "</theme>");
            os1.Append("<synopsis>" + syn + "</synopsis>");
            os1.Append("<scriptlocation>" + loc + "</scriptlocation>");


            // *****************************
            //  Handle <plotnotes>
            // *****************************

            Regex r = new Regex("<note>");
            String[] lines = r.Split(str);
            StringBuilder os2 = new StringBuilder();

            os2.Append("<plotnotes>");

            foreach (String item in lines)
            {
                // Newlines are removed and anything from '<chk>' on is cut off, so 'Act
                // one\n<chk>1' becomes the note text 'Act one'. Every note gets the same fixed
                // background.
                String thisItem = item.Replace("\n", "");

                if (thisItem.Length > 0)
                {
                    if (thisItem.Contains("<chk>"))
                    {
                        thisItem = thisItem.Substring(0, thisItem.IndexOf("<chk>"));
                    }
                }

                os2.Append("<note><notetext>" + thisItem + "</notetext>");
                os2.Append("<background>#FFC6D9F1</background>");    // preset, no longer in use
                os2.Append("</note>");
            }

            os2.Append("</plotnotes>");
            os1.Append(os2);


            // *****************************
            //  Handle <freenotes>
            // *****************************

            r = new Regex("<note>");
            lines = r.Split(noteDat);
            StringBuilder os3 = new StringBuilder();

            os3.Append("<freenotes>");
            foreach (String item in lines)
            {
                // '</left>' is seven characters long, so only the text after it is kept:
                // 'x</left>Call agent</note>' becomes 'Call agent' once '</note>' is removed.
                String thisItem = item.Replace("\n", "");

                if (thisItem.Length > 0)
                {
                    if (thisItem.Contains("</left>"))
                    {
                        thisItem = thisItem.Substring(thisItem.IndexOf("</left>") + 7);
                    }

                    if (thisItem.Contains("</note>"))
                    {
                        thisItem = thisItem.Replace("</note>", "");
                    }
                }

                os3.Append("<note><notetext>" + thisItem + "</notetext>");
                os3.Append("<background>#FFC6D9F1</background>");    // preset, no longer in use
                os3.Append("</note>");
            }

            os3.Append("</freenotes>");

            os1.Append(os3);                // chunk

         
            // *****************************
            //  Handle <castmember>
            // *****************************

            r = new Regex("<cast-");
            // Each older cast entry starts '<cast-', so after the split a piece begins with the
            // short name, which runs up to the first '>', followed by labelled fields.
            lines = r.Split(cast);
            StringBuilder os4 = new StringBuilder();

            os4.Append("<cast>");

            foreach (String item in lines)
            {
                String thisItem = item.Replace("\n", "");
                String shortName = String.Empty;
                String longName = String.Empty;
                String gender = String.Empty;
                String age = String.Empty;
                String notes = String.Empty;

                if (thisItem.Length > 0)
                {
                    if (thisItem.Contains(">"))
                    {
                        shortName = thisItem.Substring(0, thisItem.IndexOf(">"));
                    }

                    // Each label's value runs from just after the label to the next '<' and is
                    // trimmed; a label with no later '<' makes Substring throw, and that exception
                    // leaves Load. From 'BOB>Name: Robert<a>Age: 40<g>Gender: M<10>Tall</c>' the
                    // fields become BOB, Robert, 40 and M.
                    if (thisItem.Contains("Name:"))
                    {
                        longName = thisItem.Substring(thisItem.IndexOf("Name:") + 5);
                        longName = longName.Substring(0, longName.IndexOf("<")); 
                        longName = longName.Trim();
                    }

                    if (thisItem.Contains("Age:"))
                    {
                        age = thisItem.Substring(thisItem.IndexOf("Age:") + 4);
                        age = age.Substring(0, age.IndexOf("<"));
                        age = age.Trim();
                    }
                    
                    if (thisItem.Contains("Gender:"))
                    {
                        gender = thisItem.Substring(thisItem.IndexOf("Gender:") + 7);
                        gender = gender.Substring(0, gender.IndexOf("<"));
                        gender = gender.Trim();
                    }


                    // Notes start after 'Gender:' and end at the first '</'. If that text holds
                    // '<10>', only what follows the last '<10>' is kept, so in the example above '
                    // M<10>Tall' gives 'Tall'; without '<10>' the notes would be the gender value,
                    // 'M'.
                    if (thisItem.Contains("Gender:"))
                    {
                        // field contains <span1> etc also so need to take them out to get the full string
                        notes = thisItem.Substring(thisItem.IndexOf("Gender:") + 7);
                        notes = notes.Substring(0, notes.IndexOf("</"));
                        
                        if (notes.Contains("<10>"))
                        {
                            notes = notes.Substring(notes.LastIndexOf("<10>"));
                            notes = notes.Replace("<10>", "");
                        }

                        notes = notes.Trim();
                    }

                    // A non-empty piece is replaced by a new castmember element; an empty piece,
                    // such as the one before the first '<cast-', appends nothing.
                    thisItem = "<castmember>";

                    thisItem += "<shortname>" + shortName + "</shortname>";
                    thisItem += "<longname>" + longName + "</longname>";
                    thisItem += "<gender>" + gender + "</gender>";
                    thisItem += "<age>" + age + "</age>";
                    thisItem += "<notes>" + notes + "</notes>";
                    thisItem += "</castmember>";
                }

                os4.Append(thisItem);

            }

            os4.Append("</cast>");
            os1.Append(os4);
            
            // </gen> is closed here so the data block follows it, the same layout Save writes.
            os1.Append("</gen>");

            // *****************************
            //  Handle <data> and <sp type>
            // *****************************

            StringBuilder os5 = new StringBuilder();

            os5.Append("<data>");

            // Progress only advances for non-empty data pieces.
            Application.Current.Properties["fileLoading"] = "true";            // set a flag to indicate load process

                // get all the <sp  elements into an array

            r = new Regex("<sp type=");          // split up the input
            lines = r.Split(dat);

            int toDo = lines.GetLength(0);
            progBar progress = new progBar(0, toDo);
            progress.setValue(0);

            double doneSoFar = 0;


            foreach (String item in lines)              // iterate through the collection
            {
                if (item.Length >= 1)
                {
                    progress.setValue(doneSoFar += 1);

                    str = item.Substring(0, 1);                        // ScenePart type (ScriptPartType char field)

                    // Header and transition parts are copied back with their '<sp type=' prefix
                    // restored, since the split removed it; pieces with any other first letter are
                    // dropped.
                    switch (str)
                    {
                        case "h":
                            os5.Append("<sp type=" + item);
                            break;

                        case "n":
                            // Older stage directions and dialog lines hold RTF; rtfToPara turns
                            // them into the bare XAML paragraph list that loadScript wraps in a
                            // Section.
                            String ds = getTag(item, "<desc>");
                            String rds = rtfToPara(ds);
                            os5.Append("<sp type=n><desc>" + rds + "</desc></sp>");
                            break;

                        case "d":
                            String name = getTag(item, "<name>");
                            String ldir = getTag(item, "<direction>");
                            String dial = getTag(item, "<line>");

                            String rDial = rtfToPara(dial);  

                            // A direction is moved into the dialog text in brackets, placed after
                            // the opening tag of the first run, whatever attributes it has. For
                            // example, "angry" with "<Run FontSize="12">Go" gives
                            // "<Run FontSize="12">(angry) Go".
                            if ((ldir != "Error") && (ldir !=""))
                            {
                                ldir = "(" + ldir+ ")";
                                rDial = rDial.Insert(rDial.IndexOf(">", rDial.IndexOf("<Run")) + 1, ldir+" ");
                            }

                            // The written dialog part has no direction element, because any
                            // direction now sits in the line text.
                            os5.Append("<sp type=d><name>" + name + "</name><line>" + rDial+ "</line></sp>");

                            break;

                        case "c":
                            os5.Append("<sp type=" + item);
                            break;

                    }

                }
            }

            progress.End();

            // os5 already begins with '<data>', so the result holds '<data><data>' before the
            // first part. loadScript's getTag keeps the text after the first '<data>', and the
            // inner '<data>' becomes the leading split piece, which is skipped because '<' is not
            // a type letter.
            os1.Append("<data>" + os5 + "</data>");


            Application.Current.Properties["fileLoading"] = "false";            // clear load flag

            return os1.ToString();
        }


        // ***************************************************
        //  Backup to file
        // ***************************************************

        public String backup()
        {
            // Saves a timestamped copy of the current script into the backup folder and returns
            // its full path, or 'cancelled' when no folder is chosen.
            String backupFolder = String.Empty;
            String fname = String.Empty;
            userSettings sc = new userSettings();

            // When the stored folder no longer exists the chooser opens again; a chosen path is
            // saved into the user settings, so later backups go there without asking.
            if (!Directory.Exists(sc.BackupFolder))             // first get a folder, which might exist, or not
            {
                var folder = new forms.FolderBrowserDialog();

                folder.SelectedPath = "C:\\";
                folder.Description = "Select a folder to use for your backups. For added protection use a flash drive or external disk.";

                forms.DialogResult result = folder.ShowDialog();

                if (result.ToString() == "OK")
                {
                    backupFolder = folder.SelectedPath;

                    sc.BackupFolder = backupFolder;
                    sc.Save();              // save this setting
                }

            }
            else                                        // or take it from the module settings
            {
                backupFolder = sc.BackupFolder;
            }

            if (backupFolder.Length == 0)     // cancelled, or error
            {
                return "cancelled";
            }

            Dictionary<string, string> fileMetaData = App.FileMetadata;

            if (fileMetaData.ContainsKey("filename"))
            {
                fname = fileMetaData["filename"];
                // Only the last path segment is kept and every '.fsc' in it is removed; a script
                // with no remembered name is backed up as unnamedfile.
                fname = fname.Substring(fname.LastIndexOf("\\") + 1);
                fname = fname.Replace(".fsc", "");
            }
            else
            {
                fname = "unnamedfile";
            }

            DateTime dt = System.DateTime.Now;

            // The name gets the year, the day of the year and unpadded hours, minutes and seconds,
            // so 'Pilot' saved at 9:05:03 becomes 'Pilot-<year>-<day>-9 5 3.fsc'. Two backups
            // within the same second share a name, and the later one replaces the earlier.
            fname = backupFolder + "\\" +fname+ "-" + dt.Year + "-" + dt.DayOfYear + "-" + dt.TimeOfDay.Hours + " " + dt.TimeOfDay.Minutes + " " + dt.TimeOfDay.Seconds + ".fsc";
            // A backup does not save the writer's own file, so unsaved changes stay unsaved.
            bool needsSave = App.currentFileGlobals.NeedsSave;
            // With a non-empty name Save writes straight to it without a dialog and leaves the
            // remembered filename unchanged; it also clears the change manager's buffers.
            Save(fname);
            App.currentFileGlobals.NeedsSave = needsSave;

            return fname;
        }

        //
        // Save
        //

        public void Save(String fname)
        {
            // Writes the whole in-memory script to fname in the 2.0 tagged layout, with sections
            // in the order loadScript expects. Values are placed between their tags as they are.
            ObservableCollection<ScenePart> currentScript = App.CurrentScript;
            Dictionary<string,string> fileMetaData = App.FileMetadata;

            userSettings sc = App.globalUserSettings;              // used to save use last folders

            // With an empty name the remembered filename is used. If that is empty too, a dialog
            // asks; cancelling it returns without writing and leaves NeedsSave as it was, which
            // New checks after calling Save("").
            if (fname.Length == 0)                              // need a filename
            {
                if (fileMetaData.ContainsKey("filename"))
                {
                    fname = fileMetaData["filename"];
                }

                // this should only happen if the film is totally empty
                if (fname.Length == 0)
                {
                    forms.SaveFileDialog saveFileDialog1 = new forms.SaveFileDialog();

                    saveFileDialog1.Filter = "FSC files (*.fsc)|*.fsc";
                    saveFileDialog1.FilterIndex = 1;
                    saveFileDialog1.InitialDirectory = sc.LastSaveFolder;
                    saveFileDialog1.Title = "Choose a filename for the converted file";
                    saveFileDialog1.ShowDialog();

                    if (saveFileDialog1.FileName != "")
                    {
                        fname = saveFileDialog1.FileName;
                        // The chosen folder becomes the dialog's starting folder next time and is
                        // saved with the settings.
                        sc.LastSaveFolder = Path.GetDirectoryName(saveFileDialog1.FileName);

                        sc.Save();

                        if (fileMetaData.ContainsKey("filename"))
                        {
                            fileMetaData["filename"] = fname;
                        }
                        else
                        {
                            fileMetaData.Add("filename", saveFileDialog1.FileName);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }


            // ******************
            //  Save File
            // ******************

            StringBuilder sb = new StringBuilder();

            sb.Append("<fileformat>2.0</fileformat>");

            ObservableCollection<PlotNote> plotNotes = App.PlotNotes;
            ObservableCollection<FreeNote> freeNotes = App.FreeNotes;
            ObservableCollection<CastMember> cast = App.CastList;

            sb.Append("<gen>");         // note this must remain the FIRST element for validity backwards compatibility

            // write the script meta data

            ScriptMetaData md = App.MetaData;
            sb.Append("<scriptinfo>");
            sb.Append("<author>" + md.AuthorName + "</author>");
            sb.Append("<contact1>" + md.ContactAdress1 + "</contact1>");
            sb.Append("<contact2>" + md.ContactAdress2 + "</contact2>");
            sb.Append("<contact3>" + md.ContactAdress3 + "</contact3>");
            sb.Append("<contact4>" + md.ContactAdress4 + "</contact4>");
            sb.Append("<contacttelephone>" + md.ContactTelephone + "</contacttelephone>");
            sb.Append("<contactemail>" + md.ContactEmail + "</contactemail>");
            sb.Append("<scripttitle>" + md.ScriptTitle + "</scripttitle>");
            sb.Append("<episodetitle>" + md.EpisodeTitle + "</episodetitle>");
            sb.Append("<oddheader>" + md.OddPageHeader + "</oddheader>");
            sb.Append("<oddfooter>" + md.OddPageFooter + "</oddfooter>");
            sb.Append("<evenheader>" + md.EvenPageHeader + "</evenheader>");
            sb.Append("<evenfooter>" + md.EvenPageFooter + "</evenfooter>");
            sb.Append("<adapted>" + md.AdaptedIndicator + "</adapted>");
            sb.Append("</scriptinfo>");

            // write the treatment text

            sb.Append("<treatment>");
            // The treatment is written from the Html of the rtbTreatment control on the main
            // window, not from App.Treatment, so that control must exist when saving.
            C1RichTextBox rtbTreat = (C1RichTextBox)Application.Current.MainWindow.FindName("rtbTreatment");
            sb.Append(rtbTreat.Html);
            sb.Append("</treatment>");
           

            // *****************************
            //  save <plotnotes>
            // *****************************

            sb.Append("<plotnotes>");

            foreach (PlotNote pn in plotNotes)
            {
                sb.Append("<note>");
                sb.Append("<notetext>" + pn.NoteText + "</notetext>");
                // The brush is written through its ToString, which for a SolidColorBrush gives
                // ARGB text such as '#FFFFFFFF' that BrushConverter reads back. A null brush
                // writes an empty element, and loading then keeps the note's default.
                sb.Append("<background>" + pn.BackGroundColor + "</background>");
                sb.Append("</note>");
            }

            sb.Append("</plotnotes>");


            // *****************************
            //  save <freenotes>
            // *****************************

            sb.Append("<freenotes>");

            foreach (FreeNote pn in freeNotes)
            {
                sb.Append("<note>");
                sb.Append("<notetext>" + pn.NoteText + "</notetext>");
                sb.Append("<background>" + pn.BackGroundColor + "</background>");
                sb.Append("</note>");
            }

            sb.Append("</freenotes>");
          
            // *****************************
            //  save <castmembers>
            // *****************************

            sb.Append("<cast>");

            foreach (CastMember cs in cast)
            {
                sb.Append("<castmember>");
                // A null short name is written as an empty element, and loadScript then drops that
                // member as empty.
                if (cs.ShortName != null)
                {
                    sb.Append("<shortname>" + cs.ShortName.Trim() + "</shortname>");
                }
                else
                {
                    sb.Append("<shortname></shortname>");
                }
               
                sb.Append("<longname>" + cs.LongName + "</longname>");
                sb.Append("<gender>" + cs.Gender + "</gender>");
                sb.Append("<age>" + cs.Age + "</age>");
                sb.Append("<notes>" + cs.Notes + "</notes>");
                sb.Append("</castmember>");
            }

            sb.Append("</cast>");
            sb.Append("</gen>");
            


            // *****************************
            //  save <sp type>
            // *****************************

            int toDo = currentScript.Count();
            // The bar counts one step per part in the script.
            progBar progress = new progBar(0,toDo);

            double doneSoFar = 0;

            sb.Append("<data>");

            foreach (ScenePart sp in currentScript)
            {
                progress.setValue(doneSoFar += 1);
                
                switch (sp.Type)
                {
                    case "Scene Header":

                        // 2.0

                        sb.Append("<sp type=h><location>");
                        sb.Append(sp.Location);
                        sb.Append("</location><title>");
                        sb.Append(sp.SceneHeader);
                        sb.Append("</title><lighting>");
                        sb.Append(sp.TOD);
                        sb.Append("</lighting><actstart>");
                        sb.Append(sp.ActStart);
                        sb.Append("</actstart></sp>");
                        break;

                    case "Stage Direction":
                        
                        // 2.0

                        String pl = getParagraphList(sp.SceneDirection); 

                        // Only the span from the first '<Paragraph' to the end of the last
                        // '</Paragraph>' of the stored Section is written; a null text or one with
                        // no paragraph writes an empty desc.
                        sb.Append("<sp type=n><desc>");
                        sb.Append(pl);
                        sb.Append("</desc></sp>");
                        break;

                    case "Dialog":

                        // 2.0

                        String pl2 = getParagraphList(sp.Dialog); 

                        sb.Append("<sp type=d><name>");
                        sb.Append(sp.CharacterName);
                        // The direction element is always written empty; a direction lives inside
                        // the line text, where upgradeScript places it.
                        sb.Append("</name><direction>");
                        sb.Append("</direction><line>");
                        sb.Append(pl2);
                        sb.Append("</line></sp>");
                        break;

                    case "Transition":
                        sb.Append("<sp type=c><dir>");
                        sb.Append(sp.Transition);
                        sb.Append("</dir></sp>");
                        break;

                }
            }

            progress.End();

            sb.Append("</data>");

            // Write to the selected file

            TextWriter tw = new StreamWriter(fname);
            // The StreamWriter opened above replaces any existing file of that name. The undo and
            // save flags below are reset only after the write, so a failure while writing leaves
            // NeedsSave set.
            tw.Write(sb);
            tw.Close();


            // set the save and undo flags 

            ChangeManager cm= new ChangeManager();
            cm.clear();

            FileGlobals filedat = App.currentFileGlobals;
            filedat.NeedsSave = false;
        }

        //
        // New
        //

        public void New()
        {
            // check for changes to the current file

            FileGlobals filedat = App.currentFileGlobals;

            // Starts a new script, first asking whether to keep unsaved changes.
            if (filedat.NeedsSave)
            {
                String fname = String.Empty;

                Dictionary<string, string> fileMetaData = App.FileMetadata;
                if (fileMetaData.ContainsKey("filename"))
                {
                    fname = fileMetaData["filename"];
                }

                if (fname.Length == 0)
                {
                    fname = "Untitled";
                }

                // Choosing Yes saves to the current name, or asks for one. Cancel, here or in the
                // file dialog, leaves the current script as it is, and No throws the changes away.
                MessageBoxResult res = MessageBox.Show("Save changes to " + fname + "?", "", MessageBoxButton.YesNoCancel);

                if (res == MessageBoxResult.Yes)
                {
                    FileManager fi = new FileManager();
                    fi.Save("");
                    if (filedat.NeedsSave) return;
                }
                if (res == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // start a new file

            Dictionary<string, string> fileMetaDataClear = App.FileMetadata;
            // Removing the remembered filename makes the next Save ask for a name.
            fileMetaDataClear.Clear();

            ObservableCollection<ScenePart> currentScript = App.CurrentScript;       
            currentScript.Clear();                                                  // clear the list

            Dictionary<string, string> locationList = App.Locations;
            locationList.Clear();
            locationList.Add("INT", "INT");
            locationList.Add("EXT", "EXT");

            Dictionary<string, string> titlesList = App.Titles;
            titlesList.Clear();

            Dictionary<string, string> todList = App.TODs;
            todList.Clear();
            todList.Add("DAY", "DAY");
            todList.Add("NIGHT", "NIGHT");

            Dictionary<string, string> transList = App.Transitions;
            transList.Clear();
            transList.Add("CUT TO:", "CUT TO:");
            transList.Add("FADE IN", "FADE IN");
            transList.Add("FADE OUT", "FADE OUT");
            transList.Add("FTB", "FTB");

            // A new script starts with a single empty Scene Header numbered 1 and marked as
            // unchanged.
            ScenePart sp = new ScenePart();                 // set up a single scene for a new file
            sp.Type = "Scene Header";
            sp.SceneNumber = "1";
            sp.HasChanged = false;

            currentScript.Add(sp);


            // get script meta data - clear any settings we have in there

            ScriptMetaData md = App.MetaData;
            md.Clear();

            // clear the treatment

            treatment t = App.Treatment;
            t.Text = "";

            // clear the cast

            ObservableCollection<CastMember> cast = App.CastList;
            cast.Clear();                                                  // clear the list

            // clear combobox collection

            Collection<String> preBoundCastList = App.preBoundCastList;
            if (preBoundCastList.Count > 0)
            {
                preBoundCastList.Clear();
            }

            ObservableCollection<PlotNote> plotNotes = App.PlotNotes;

            plotNotes.Clear();

            // New scripts get three white plot notes: Start, Middle and End.
            PlotNote plotNote = new PlotNote();

            plotNote.NoteText = "Start";
            plotNote.BackGroundColor = System.Windows.Media.Brushes.White;
            plotNotes.Add(plotNote);

            plotNote = new PlotNote();

            plotNote.NoteText = "Middle";
            plotNote.BackGroundColor = System.Windows.Media.Brushes.White;
            plotNotes.Add(plotNote);

            plotNote = new PlotNote();

            plotNote.NoteText = "End";
            plotNote.BackGroundColor = System.Windows.Media.Brushes.White;
            plotNotes.Add(plotNote);

            ObservableCollection<FreeNote> freeNotes = App.FreeNotes;

            freeNotes.Clear();

            // *****************************

            ChangeManager cm = new ChangeManager();          // clear any undo buffer
            cm.clear();

            // The undo entry receives a separate copy made by cloneScenePart, so later edits to
            // the part in the script do not alter what was recorded.
            ScenePart spc = cloneScenePart(sp);

            cm.addUndo("delete", 0, spc);                    // 0 = first position

            System.Windows.Forms.Application.DoEvents();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            System.Windows.Forms.Application.DoEvents();

            // NeedsSave is cleared last, so the new script starts in the saved state.
            filedat.NeedsSave = false;
        }
        /// <summary>
        /// Copies each listed property into a part built with the true constructor argument;
        /// HasChanged is not among them, so it keeps whatever that constructor gives it.
        /// </summary>
        private ScenePart cloneScenePart(ScenePart copyFrom)
        {
            ScenePart returnPart = new ScenePart(true)
            {
                 ActStart = copyFrom.ActStart,
                 CharacterName = copyFrom.CharacterName,
                 CurrentIndex = copyFrom.CurrentIndex,
                 Dialog = copyFrom.Dialog,
                 Location = copyFrom.Location,
                 SceneDirection = copyFrom.SceneDirection,
                 SceneHeader = copyFrom.SceneHeader,
                 SceneNumber = copyFrom.SceneNumber,
                 TOD = copyFrom.TOD,
                 Transition = copyFrom.Transition,
                 Type = copyFrom.Type
            };

            return (returnPart);
        }

 
        // ***********************************
        // Replace: - currentscript
        // ***********************************

        public void Replace(String newString, String targetString, bool lookInSH, bool lookInSD, bool lookInD, bool lookInT, bool matchCase, bool wholeWords)
        {
            // Applies one find-and-replace across every part of the shared script, in order, for
            // the kinds whose flag is set. Dialog and stage directions go through a Windows Forms
            // RichTextBox so matchCase and wholeWords apply to the visible text.
            ObservableCollection<ScenePart> currentScript = App.CurrentScript;

            int ct = -1;
          
            foreach (ScenePart sp in currentScript)
            {
                ct++;
                // CurrentIndex is set to each part's position in the script whether or not
                // anything is replaced.
                sp.CurrentIndex = ct;

                switch (sp.Type)
                {
                    case "Transition":
                        // Headers and transitions use String.Replace, which is ordinal and
                        // case-sensitive, replaces every occurrence and does not use matchCase or
                        // wholeWords.
                        if (lookInT)
                        {
                            if (sp.Transition != null)
                            {
                                if(sp.Transition.Contains(targetString))
                                {
                                    String str = sp.Transition.Replace(targetString, newString);
                                    sp.Transition = str;
                                }
                            }
                        }
                        break;

                    case "Scene Header":
                        if (lookInSH)
                        {
                            if (sp.SceneHeader != null)
                            {
                                if (sp.SceneHeader.Contains(targetString))
                                {
                                    String str = sp.SceneHeader.Replace(targetString, newString);
                                    sp.SceneHeader = str;
                                }
                            }
                        }
                        break;

                    case "Dialog":

                        if (lookInD)
                        {
                            // The speaker is renamed only when the whole name equals the target
                            // exactly.
                            if (sp.CharacterName == targetString)
                            {
                                sp.CharacterName = newString;
                            }

                            if (sp.Dialog != null)
                            {
                                // This quick test runs on the stored XAML, so it is case-sensitive
                                // and also sees markup. A part is converted only if it passes, and
                                // stays untouched when Find then finds no visible match.
                                if (sp.Dialog.Contains(targetString))
                                {
                                    // The stored XAML is loaded into a WPF document, saved as RTF
                                    // and loaded into the Windows Forms box, because that box
                                    // offers Find with MatchCase and WholeWord and replacement
                                    // through SelectedText.
                                    System.Windows.Forms.RichTextBox rtb = new forms.RichTextBox();
                                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(sp.Dialog)))
                                    {
                                        System.Windows.Controls.RichTextBox rtbTemp = new System.Windows.Controls.RichTextBox();
                                        TextRange tr1 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                        tr1.Load(stream, DataFormats.Xaml);

                                        TextRange tr = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                        MemoryStream ms = new MemoryStream();
                                        tr.Save(ms, DataFormats.Rtf);
                                        ms.Position = 0;

                                        rtb.LoadFile(ms, forms.RichTextBoxStreamType.RichText);

                                                    // rtb now has the dialog
                                        
                                        forms.RichTextBoxFinds options = forms.RichTextBoxFinds.None;

                                        if (matchCase)
                                        {
                                            options |= forms.RichTextBoxFinds.MatchCase;
                                        }
                                        if (wholeWords)
                                        {
                                            options |= forms.RichTextBoxFinds.WholeWord;
                                        }

                                        if (rtb.Find(targetString, options) >= 0)          // if found
                                        {
                                            int start = 0;

                                            // Find selects each match and setting SelectedText
                                            // replaces it; the next search starts one character
                                            // past the inserted text. For 'a cat cat' with 'dog',
                                            // matches at 2 and 6 are replaced, giving 'a dog dog'.
                                            // start is capped at TextLength because Find rejects a
                                            // start beyond the text.
                                            while (rtb.Find(targetString, start,options) >= 0)
                                            {
                                                start = rtb.Find(targetString, start, options) + newString.Length;
                                                rtb.SelectedText = newString;
                                                start++;
                                                if (start > rtb.TextLength)
                                                {
                                                    start = rtb.TextLength;
                                                }
                                            }

                                                            // set dialog into rtb, and convert to xaml
 
                                            String sourceString = rtb.Rtf;

                                            // The RTF from the control is encoded as ASCII, loaded
                                            // back into the WPF document and saved as XAML, so the
                                            // part's stored text becomes a new Section, the same
                                            // outer form loadScript builds.
                                            using (MemoryStream streamTR = new MemoryStream(Encoding.ASCII.GetBytes(sourceString)))
                                            {
                                                rtbTemp.Document.Blocks.Clear();

                                                TextRange tr2 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                                tr2.Load(streamTR, DataFormats.Rtf);

                                                TextRange tr3 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                                using (MemoryStream ms2 = new MemoryStream())
                                                {
                                                    tr3.Save(ms2, DataFormats.Xaml);
                                                    String ss = Encoding.UTF8.GetString(ms2.ToArray());

                                                    sp.Dialog = ss;
                                                }
                                            }

                                        }                 
                                    }
                                }
                            }
                        }
                        break;


                    case "Stage Direction":

                        // Stage directions follow the same round trip and replace loop as dialog.
                        if (lookInSD)
                        {
                            if (sp.SceneDirection != null)
                            {
                                if (sp.SceneDirection.Contains(targetString))
                                {
                                    System.Windows.Forms.RichTextBox rtb = new forms.RichTextBox();
                                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(sp.SceneDirection)))
                                    {
                                        System.Windows.Controls.RichTextBox rtbTemp = new System.Windows.Controls.RichTextBox();
                                        TextRange tr1 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                        tr1.Load(stream, DataFormats.Xaml);

                                        TextRange tr = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                        MemoryStream ms = new MemoryStream();
                                        tr.Save(ms, DataFormats.Rtf);
                                        ms.Position = 0;

                                        rtb.LoadFile(ms, forms.RichTextBoxStreamType.RichText);

                                        // rtb now has the stage direction

                                        forms.RichTextBoxFinds options = forms.RichTextBoxFinds.None;

                                        if (matchCase)
                                        {
                                            options |= forms.RichTextBoxFinds.MatchCase;
                                        }
                                        if (wholeWords)
                                        {
                                            options |= forms.RichTextBoxFinds.WholeWord;
                                        }

                                        if (rtb.Find(targetString, options) >= 0)          // if found
                                        {
                                            int start = 0;

                                            while (rtb.Find(targetString, start, options) >= 0)
                                            {
                                                start = rtb.Find(targetString, start, options) + newString.Length;
                                                rtb.SelectedText = newString;
                                                start++;
                                                if (start > rtb.TextLength)
                                                {
                                                    start = rtb.TextLength;
                                                }
                                            }

                                            // set stage direction into rtb, and convert to xaml

                                            String sourceString = rtb.Rtf;

                                            using (MemoryStream streamTR = new MemoryStream(Encoding.ASCII.GetBytes(sourceString)))
                                            {
                                                rtbTemp.Document.Blocks.Clear();

                                                TextRange tr2 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                                tr2.Load(streamTR, DataFormats.Rtf);

                                                TextRange tr3 = new TextRange(rtbTemp.Document.ContentStart, rtbTemp.Document.ContentEnd);
                                                using (MemoryStream ms2 = new MemoryStream())
                                                {
                                                    tr3.Save(ms2, DataFormats.Xaml);
                                                    String ss = Encoding.UTF8.GetString(ms2.ToArray());

                                                    sp.SceneDirection = ss;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        break;

                 }
              
            }
        }



        //
        // ChangeCastName
        // called after a call to Replace
        //

        public void ChangeCastName(String newString, String targetString)
        {
            // Renames the speaker of every dialog part whose name equals targetString exactly,
            // whatever Replace's flags were; the cast list itself is not changed here.
            ObservableCollection<ScenePart> currentScript = App.CurrentScript;
          
            foreach (ScenePart sp in currentScript)
            {
                switch (sp.Type)
                {
                    case "Dialog":

                        if (sp.CharacterName == targetString)
                        {
                            sp.CharacterName = newString;
                        }

                        break;
                }
            }
        }


       // *******************************
       // File/Text Helper Functions
       // *******************************

        private String getTag(string source, string tag)                 // get the contents of a tag pair
        {
            // Returns the text between the first opening tag and the first closing tag, or an
            // empty string when either is absent; tag must include its '<', since the closing tag
            // is built from the rest. For '<age>40</age>', the start is 0 + 5 and the length 7 - 0
            // - 6 + 1 = 2, giving '40'.
            String tagend = "</" + tag.Substring(1);                     // get "</tag"
            if (source.Contains(tag) && source.Contains(tagend))         // if both tags are present
            {
                String data = source.Substring(source.IndexOf(tag) + tag.Length, source.IndexOf(tagend) - source.IndexOf(tag) - tagend.Length + 1);
                return (data);
            }
            else
            {
                return ("");    // tag not found
            }
        }


        //
        // check rtf and convert to simple <paragraph><run></run></paragraph> block
        //
        private string rtfToPara(string rtf)
        {
            // Converts RTF into a bare XAML paragraph list: the RTF loads into a fresh WPF
            // RichTextBox, each paragraph is set to size 12 and the box's default font, and the
            // document is saved as XAML and cut down by getParagraphList. Empty input returns an
            // empty string.
            if (rtf.Equals("")) return "";

            System.Windows.Controls.RichTextBox rtb = new System.Windows.Controls.RichTextBox();

            System.Windows.Media.FontFamily defaultFontFam = rtb.FontFamily;
            rtb.Document.Blocks.Clear();

            rtb.FontSize = 12;
            // The RTF text is turned into bytes with the system default encoding before it is
            // loaded into the selection.
            MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(rtf));
            rtb.Selection.Load(ms, DataFormats.Rtf);

                    // get the richtextbox ready

            TextRange tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);

            BlockCollection bc = rtb.Document.Blocks;
            Section section = new Section();
            // Every paragraph is moved into the new Section; blocks of other kinds are left out.
            foreach (Paragraph para in bc.OfType<Paragraph>().ToList())
            {
                    // set the paragraph parameters - each paragraph has its own properties
                para.FontSize = 12;
                para.FontFamily = defaultFontFam;

                section.Blocks.Add(para);
            }

            rtb.Document.Blocks.Clear();
            rtb.Document.Blocks.Add(section);

            MemoryStream ms2 = new MemoryStream();
            // The range was created over the original document, but the document now holds only
            // the Section, so the saved XAML contains just those paragraphs.
            tr.Save(ms2, DataFormats.Xaml);

            String paragraphs = System.Text.Encoding.UTF8.GetString(ms2.ToArray());
            paragraphs = getParagraphList(paragraphs);

            return paragraphs;
        }


        //
        // Return a paragraph string
        private String getParagraphList(String s)
        {
            // Null input or text without '<Paragraph' yields an empty string. Otherwise the result
            // runs from the first '<Paragraph' through the end of the last '</Paragraph>', so
            // '<Section ...><Paragraph>Hi</Paragraph></Section>' gives
            // '<Paragraph>Hi</Paragraph>'.
            String paragraphs = "";
            if (s != null)
            {
                if (s.Contains("<Paragraph"))
                {
                    // get start of first paragraph to end of last

                    paragraphs = s.Substring(s.IndexOf("<Paragraph"));
                    paragraphs = paragraphs.Substring(0, paragraphs.LastIndexOf("</Paragraph>") + 12);     // length of </Paragraph>
                }
            }
            return paragraphs;
        }


        // *****************************************************************************
        //                              Find
        // *****************************************************************************

        internal void Find(ListBox lb, ScrollViewer lbs, UIElement control, String targetString, bool lookInSH, bool lookInSD, bool lookInD, bool lookInT, bool quickFind)
        {
            // Searches the ListBox's items forward from the selection for the first part of an
            // enabled kind whose stored text contains targetString, case-sensitively; it scrolls
            // there, selects the item and flashes a marker. It does not wrap to the start, and
            // with no match it flashes 'Not found' beside control.
            ObservableCollection<ScenePart> currentScript = App.CurrentScript;

            string lwf = string.Empty;

            // Quick find and the full find each remember their own last word; the previous value
            // is read before the new one is stored.
            if (quickFind)
            {
                lwf = App.quickLastWordFound;
                App.quickLastWordFound = targetString;
            }
            else
            {
                lwf = App.lastWordFound;
                App.lastWordFound = targetString;
            }

            int selIndex = lb.SelectedIndex;

            if (selIndex == -1)
            {
                selIndex = 0;
            }

            // Repeating the same word starts after the selected item, so each call moves on to the
            // next match, while a new word starts at the selected item itself: with item 4
            // selected, a second search for 'gun' begins at 5.
            if (lwf == targetString)
            {
                selIndex++;
            }

            // Layout is brought up to date before the items and scroll sizes are used below.
            lb.UpdateLayout();

            for (int i = selIndex; i < lb.Items.Count; i++)
            {
                // Items are taken from the ListBox, and each part examined gets its list position
                // as CurrentIndex.
                ScenePart sp = (ScenePart)lb.Items[i];

                sp.CurrentIndex = i;

                switch (sp.Type)
                {
                    case "Transition":
                        if (lookInT)
                        {
                            if (sp.Transition != null)
                            {
                                if (sp.Transition.Contains(targetString))
                                {
                                    scrollIntoView(lb, lbs, i);
                                    lb.SelectedIndex = i;
                                    indicateVisual(i,lb);
                                    return;
                                }
                            }
                        }
                        break;

                    case "Scene Header":
                        if (lookInSH)
                        {
                            if (sp.SceneHeader != null)
                            {
                                if (sp.SceneHeader.Contains(targetString))
                                {
                                    scrollIntoView(lb, lbs, i);
                                    lb.SelectedIndex = i;
                                    indicateVisual(i, lb);
                                    return;
                                }
                            }
                        }
                        break;

                    case "Dialog":

                        if (lookInD)
                        {
                            // A dialog part matches when the speaker name equals the target
                            // exactly or the stored dialog text contains it.
                            if (sp.CharacterName == targetString)
                            {
                                scrollIntoView(lb, lbs, i);
                                lb.SelectedIndex = i;
                                indicateVisual(i, lb);
                                return;
                            }

                            if (sp.Dialog != null)
                            {
                                if (sp.Dialog.Contains(targetString))
                                {
                                    scrollIntoView(lb, lbs, i);
                                    lb.SelectedIndex = i;
                                    indicateVisual(i, lb);
                                    return;
                                }
                            }
                        }
                        break;


                    case "Stage Direction":

                        if (lookInSD)
                        {
                            if (sp.SceneDirection != null)
                            {
                                if (sp.SceneDirection.Contains(targetString))
                                {
                                    scrollIntoView(lb, lbs, i);
                                    lb.SelectedIndex = i;
                                    indicateVisual(i, lb);
                                    return;
                                }
                            }
                        }
                        break;
                }
            }

            // if not found

            messageFlasher mf = new messageFlasher();
            mf.Flash("Not found", control, -10, -20, "quickfind");    
        }

        //
        // flash for feedback

        private void indicateVisual(int n, ListBox lb)
        {
            // Flashes '>>' at offset 0,0 on the container generated for item n.
            ListBoxItem lbi = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(n);

            messageFlasher flasher = new messageFlasher();
            flasher.Flash(">>", lbi, 0, 0, "quick");    
        }

        //
        // scrollIntoView: Helper function : centres the found item in the listbox using fractional scroll using count to get a percentage
        // more reliable than scrollintoview

        private void scrollIntoView(ListBox lb, ScrollViewer lbs, int n)
        {
            VirtualizingStackPanel fp =
            (VirtualizingStackPanel)typeof(ItemsControl).InvokeMember("_itemsHost",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField,
            null, lb, null);

            // The offset is the item's share of the scrollable height: with 900 scrollable units,
            // item 30 of 100 gives 900 * 30 / 100 = 270. It lines up exactly only when all items
            // are the same height.
            double scrollableHeight = lbs.ScrollableHeight;
            double goTo = (scrollableHeight * n) / lb.Items.Count;

           lbs.ScrollToVerticalOffset(goTo);

        }


    }
}
