/*
 * Ties the main window's commands to FileManager, ChangeManager, the print-preview classes and the
 * static App collections, so every handler edits shared application state rather than state of its
 * own. A part's text lives as XAML in ScenePart.Dialog or ScenePart.SceneDirection; its
 * RichTextBox loads that XAML when shown and writes it back when it loses focus. Adding or
 * deleting a part pushes a reverse record on the undo stack, and undo and redo pop a record, carry
 * it out through applyChange and push its opposite on the other stack. Structural changes end in
 * scriptChanged, which renumbers the scenes and marks the file as needing a save. The spelling
 * check sets the dictionary, ignoredWords and ownWordsFile fields in Spelling_Click before
 * checkSpelling reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;
using WeCantSpell.Hunspell;

namespace QuasaNor
{
    /// <summary>
    /// The main window: it opens the script named on the command line, or a new one, and carries
    /// the file commands.
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The follow patterns are copied into the App statics before any script is loaded,
            // because Add_Click reads them from App and not from the settings.
            userSettings settings = App.globalUserSettings;
            App.FollowH = settings.followH;
            App.FollowD = settings.followD;
            App.FollowN = settings.followN;
            App.FollowC = settings.followC;

            FileManager fm = new FileManager();
            // App.mArg stays String.Empty unless OnStartup saw an argument, so a length of zero
            // means no script was named and a new one is started.
            if (App.mArg.Length > 0)
            {
                fm.Load(App.mArg);
            }
            else
            {
                fm.New();
            }

            // firstUse is cleared and saved at once, so the balloon over the sample button shows
            // on one launch only.
            if (settings.firstUse)
            {
                balloon b = new balloon();
                b.flash(btnSample);
                settings.firstUse = false;
                settings.Save();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // loadScript scrolls back to this place when a script is next opened
            userSettings settings = App.globalUserSettings;
            settings.LastLocation = lbScroller.VerticalOffset;
            settings.Save();
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.New();
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "FSC files (*.fsc)|*.fsc";
            // ShowDialog returns bool?, and both false and null (cancelled or closed) leave the
            // open script as it is.
            if (dlg.ShowDialog() == true)
            {
                FileManager fm = new FileManager();
                fm.Load(dlg.FileName);
            }
        }

        private void Sample_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            // The sample is looked for beside the program, not in the current working directory.
            fm.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.fsc"));
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.Save("");
        }

        private void Backup_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            String backupName = fm.backup();
            // Any other returned string is shown as the notice. With the "backup" style, Flash
            // moves it up 10, so it sits 20 below the button for 5 seconds, and it shows nothing
            // while App.fileLoading is set.
            if (backupName != "cancelled")
            {
                messageFlasher mf = new messageFlasher();
                mf.Flash(backupName, btnBackup, 0, 30, "backup");
            }
        }

        // *****************************
        //  Script editing
        // *****************************

        private void PartText_Loaded(object sender, RoutedEventArgs e)
        {
            RichTextBox rtb = (RichTextBox)sender;
            ScenePart sp = (ScenePart)rtb.DataContext;
            // Only "Dialog" parts use the Dialog field; every other type, headers and transitions
            // included, uses SceneDirection. An empty or null value leaves the box as the template
            // built it.
            String xaml = sp.Type == "Dialog" ? sp.Dialog : sp.SceneDirection;
            if (String.IsNullOrEmpty(xaml)) return;

            TextRange tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
            {
                // The text is parsed as XAML, so a value that is not valid XAML makes Load throw.
                tr.Load(ms, DataFormats.Xaml);
            }
        }

        private void PartText_LostFocus(object sender, RoutedEventArgs e)
        {
            RichTextBox rtb = (RichTextBox)sender;
            ScenePart sp = (ScenePart)rtb.DataContext;

            // Edits reach the ScenePart only when the box loses focus; until then find, replace
            // and spelling read the older text.
            TextRange tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            using (MemoryStream ms = new MemoryStream())
            {
                tr.Save(ms, DataFormats.Xaml);
                String xaml = Encoding.UTF8.GetString(ms.ToArray());
                // The field is chosen by the same rule as in PartText_Loaded, so a part is written
                // back to the field it was read from.
                if (sp.Type == "Dialog")
                {
                    sp.Dialog = xaml;
                }
                else
                {
                    sp.SceneDirection = xaml;
                }
            }
        }

        /// <summary>
        /// Focusing any control inside an item selects that item, so addPart and Delete_Click work
        /// on the part being edited.
        /// </summary>
        private void Item_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void ActStart_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            ScenePart sp = (ScenePart)chk.DataContext;
            // IsChecked is bool?, and both false and the indeterminate null clear the marker.
            sp.ActStart = chk.IsChecked == true ? "Start of Act" : "";
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // the new part's type follows the type of the part it comes after
            ScenePart previous = (ScenePart)lbScript.SelectedItem ?? App.CurrentScript.LastOrDefault();
            // This default stays when the script is empty or the previous type matches none of the
            // four cases.
            String type = "Scene Header";
            if (previous != null)
            {
                switch (previous.Type)
                {
                    case "Scene Header":
                        type = App.FollowH;
                        break;
                    case "Dialog":
                        type = App.FollowD;
                        break;
                    case "Stage Direction":
                        type = App.FollowN;
                        break;
                    case "Transition":
                        type = App.FollowC;
                        break;
                }
            }
            addPart(type);
        }

        private void PartType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex to -1 below raises SelectionChanged again with no item, and
            // this check ends that second call. The reset lets the same type be picked twice in a
            // row.
            if (cboPartType.SelectedItem == null) return;
            addPart((String)cboPartType.SelectedItem);
            cboPartType.SelectedIndex = -1;
        }

        /// <summary>
        /// Inserts a part after the selected one, or at the end when none is selected.
        /// </summary>
        private void addPart(String type)
        {
            // With five parts and the third (index 2) selected, the new part goes in at 3; with
            // nothing selected it goes in at 5, the count, which appends it.
            int index = lbScript.SelectedIndex == -1 ? App.CurrentScript.Count : lbScript.SelectedIndex + 1;
            ScenePart sp = new ScenePart();
            sp.Type = type;
            App.CurrentScript.Insert(index, sp);

            ChangeManager cm = new ChangeManager();
            // Undoing an insert means deleting it, so a "delete" record is pushed holding the same
            // index and the part object.
            cm.addUndo("delete", index, sp);
            scriptChanged();
            // The new part is selected after renumbering, so the next Add follows on after it.
            lbScript.SelectedIndex = index;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            int index = lbScript.SelectedIndex;
            // With no selection nothing is removed and no undo record is pushed.
            if (index == -1) return;
            ScenePart sp = App.CurrentScript[index];
            App.CurrentScript.RemoveAt(index);

            ChangeManager cm = new ChangeManager();
            // The removed object is kept in the record, so undo puts the same part back at its old
            // index.
            cm.addUndo("insert", index, sp);
            scriptChanged();
        }

        private void Undo_Click(object sender, RoutedEventArgs e)
        {
            // An empty stack makes the button do nothing.
            if (App.undoBuffer.Count == 0) return;
            changeUnit cu = App.undoBuffer.Pop();
            ChangeManager cm = new ChangeManager();
            // applyChange returns the reverse action, and that is recorded with the same index and
            // part on the redo stack, so a redo reverses this undo.
            cm.addRedo(applyChange(cu), cu.Index, cu.ScenePart);
        }

        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            if (App.redoBuffer.Count == 0) return;
            changeUnit cu = App.redoBuffer.Pop();
            ChangeManager cm = new ChangeManager();
            cm.addUndo(applyChange(cu), cu.Index, cu.ScenePart);
        }

        /// <summary>
        /// Applies an undo or redo record and returns the action that reverses it.
        /// </summary>
        private String applyChange(changeUnit cu)
        {
            String opposite;
            // Any action other than "delete" is carried out as an insert of the stored part at the
            // stored index.
            if (cu.Action == "delete")
            {
                App.CurrentScript.RemoveAt(cu.Index);
                opposite = "insert";
            }
            else
            {
                App.CurrentScript.Insert(cu.Index, cu.ScenePart);
                opposite = "delete";
            }
            scriptChanged();
            return opposite;
        }

        /// <summary>
        /// After a part is added or removed the scenes are numbered again, and the script needs
        /// saving.
        /// </summary>
        private void scriptChanged()
        {
            FileManager fm = new FileManager();
            // Scene numbers follow list position, so they are renumbered after every add or
            // remove.
            fm.renumberScenes();
            App.currentFileGlobals.NeedsSave = true;
        }

        // *****************************
        //  Find and replace
        // *****************************

        private void QuickFind_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            // Quick find always searches all four part types; its last argument is true, where
            // Find_Click passes false.
            fm.Find(lbScript, lbScroller, txtQuickFind, txtQuickFind.Text, true, true, true, true, true);
        }

        private void Find_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.Find(lbScript, lbScroller, txtFind, txtFind.Text,
                chkFindSH.IsChecked == true, chkFindSD.IsChecked == true, chkFindD.IsChecked == true, chkFindT.IsChecked == true, false);
        }

        private void Replace_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            // The replacement text comes first and the search text second, both here and in
            // ChangeCastName, so cast names are renamed with the same pair.
            fm.Replace(txtReplace.Text, txtFind.Text,
                chkFindSH.IsChecked == true, chkFindSD.IsChecked == true, chkFindD.IsChecked == true, chkFindT.IsChecked == true,
                chkMatchCase.IsChecked == true, chkWholeWords.IsChecked == true);
            fm.ChangeCastName(txtReplace.Text, txtFind.Text);
            // the parts' text boxes are loaded again from the replaced text
            lbScript.Items.Refresh();
        }

        // *****************************
        //  Print previews
        // *****************************

        private void PreviewScript_Click(object sender, RoutedEventArgs e)
        {
            printPreview pp = new printPreview();
            // SelectedValue is null when no layout or paper is chosen.
            pp.Preview((String)cboLayout.SelectedValue, (String)cboPaper.SelectedValue, dvPreview);
        }

        private void PreviewOutline_Click(object sender, RoutedEventArgs e)
        {
            PrintOutline po = new PrintOutline();
            po.Preview((String)cboPaper.SelectedValue, layoutFont(), dvPreview);
        }

        private void PreviewTreatment_Click(object sender, RoutedEventArgs e)
        {
            PrintTreatment pt = new PrintTreatment();
            pt.Preview((String)cboPaper.SelectedValue, layoutFont(), dvPreview, rtbTreatment, App.MetaData.ScriptTitle);
        }

        private void PreviewCharacters_Click(object sender, RoutedEventArgs e)
        {
            printCharacterList pc = new printCharacterList();
            pc.Preview((String)cboPaper.SelectedValue, layoutFont(), dvPreview);
        }

        /// <summary>
        /// The font of the chosen layout; formatManager names the layouts in lower case.
        /// </summary>
        private String layoutFont()
        {
            // The chosen layout name is lowered before formatManager gets it; a null choice makes
            // ToLower throw, and a layout without a "fontName" entry makes the lookup throw.
            formatManager fm = new formatManager(((String)cboLayout.SelectedValue).ToLower());
            return fm.formatSettings["fontName"];
        }

        private void ClosePreview_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the canvas's layout space, unlike Collapsed.
            PreviewCanvas.Visibility = Visibility.Hidden;
        }

        // *****************************
        //  Spelling
        // *****************************

        static readonly Regex wordPattern = new Regex(@"\p{L}+('\p{L}+)*");

        // the state of one check: the dictionary, the words to pass over, and the writer's own word list
        WordList dictionary;
        /// <summary>
        /// Built again for each check, so "ignore all" lasts only for that check, while "add" also
        /// writes the word to the file that seeds this set next time.
        /// </summary>
        HashSet<String> ignoredWords;
        /// <summary>
        /// Kept under the roaming application data folder, in QuasaNor\words.txt.
        /// </summary>
        String ownWordsFile;

        /// <summary>
        /// Checks every stage direction and dialog of the script, then the treatment.
        /// </summary>
        private void Spelling_Click(object sender, RoutedEventArgs e)
        {
            userSettings settings = App.globalUserSettings;
            // Hunspell files use an underscore, so a setting such as "en-GB" looks for en_GB.aff
            // and en_GB.dic in the program folder.
            String dictionaryName = settings.dictionary.Replace('-', '_');
            String dictionaryFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dictionaryName);
            if (!File.Exists(dictionaryFile + ".aff") || !File.Exists(dictionaryFile + ".dic"))
            {
                MessageBox.Show("The " + settings.dictionary + " dictionary (" + dictionaryName + ".aff and " + dictionaryName
                    + ".dic) is not in the program's folder, so the spelling cannot be checked.");
                return;
            }
            // WeCantSpell takes the .dic file first and the .aff file second.
            dictionary = WordList.CreateFromFiles(dictionaryFile + ".dic", dictionaryFile + ".aff");
            ownWordsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuasaNor", "words.txt");
            // Each line of the file is one word. The set's default comparer is case-sensitive, so
            // "Smith" and "smith" are separate entries.
            ignoredWords = new HashSet<String>(File.Exists(ownWordsFile) ? File.ReadAllLines(ownWordsFile) : new String[0]);

            XAMLToText xt = new XAMLToText();
            bool goOn = true;
            // Once goOn is false the loop still runs to the end but checks nothing more, and the
            // treatment is skipped.
            foreach (ScenePart sp in App.CurrentScript)
            {
                if (goOn && sp.Type == "Stage Direction")
                {
                    // The lambdas capture sp, so a change is written straight into this part's
                    // SceneDirection; the plain text that is scanned comes from XAMLToText.
                    goOn = checkSpelling(() => sp.SceneDirection, x => sp.SceneDirection = x, () => xt.convert(sp.SceneDirection), null);
                }
                if (goOn && sp.Type == "Dialog")
                {
                    goOn = checkSpelling(() => sp.Dialog, x => sp.Dialog = x, () => xt.convert(sp.Dialog), null);
                }
            }
            if (goOn)
            {
                // The treatment is the last text, so its result is not needed.
                checkSpelling(() => rtbTreatment.Html, x => rtbTreatment.Html = x, () => rtbTreatment.Text, "treatment");
            }
            // the parts' text boxes are loaded again from the changed text
            lbScript.Items.Refresh();
        }

        /// <summary>
        /// Offers each unknown word of one text to the writer. Returns false when the writer closes
        /// the dialog without a choice, which ends the check.
        /// </summary>
        private bool checkSpelling(Func<String> getXaml, Action<String> setXaml, Func<String> getText, String doctype)
        {
            // Word positions are offsets into this plain text, not into the XAML; the dialog gets
            // both.
            String text = getText();
            // Words are runs of letters with inner apostrophes, so "don't" is one word, "re-use"
            // is two, and digits are never checked.
            Match word = wordPattern.Match(text);
            while (word.Success)
            {
                // The ignore set is tried before the dictionary, with exact case.
                if (!ignoredWords.Contains(word.Value) && !dictionary.Check(word.Value))
                {
                    SpellDialog sd = new SpellDialog();
                    sd.Owner = this;
                    sd.ErrorStart = word.Index;
                    sd.ErrorLength = word.Length;
                    sd.ContainingText = text;
                    sd.ErrorWord = word.Value;
                    sd.ListOfSuggestions = dictionary.Suggest(word.Value).ToArray();
                    sd.ContainingXaml = getXaml();
                    sd.doctype = doctype;
                    // Closing the dialog without a choice returns false, which stops all the later
                    // texts too.
                    if (sd.ShowDialog() != true) return false;

                    // Any other action leaves the word and moves on to the next match.
                    switch (sd.actionTaken)
                    {
                        case "change":
                            setXaml(sd.newXaml);
                            // The text is read again because the change may have shifted
                            // everything after the word.
                            text = getText();
                            // go on after the word put in its place
                            word = wordPattern.Match(text, Math.Min(word.Index + sd.changeTo.Text.Length, text.Length));
                            // The loop restarts here, skipping NextMatch, because the old match
                            // belongs to the text before the change.
                            continue;
                        case "ignoreAll":
                            ignoredWords.Add(word.Value);
                            break;
                        case "add":
                            ignoredWords.Add(word.Value);
                            // CreateDirectory does nothing if the folder exists, and each word is
                            // appended as its own line.
                            Directory.CreateDirectory(Path.GetDirectoryName(ownWordsFile));
                            File.AppendAllText(ownWordsFile, word.Value + Environment.NewLine);
                            break;
                    }
                }
                word = word.NextMatch();
            }
            return true;
        }

        // *****************************
        //  Cast and notes
        // *****************************

        private void AddCastMember_Click(object sender, RoutedEventArgs e)
        {
            // The new member starts with CastMember's defaults; the list shows it at once through
            // the bound collection.
            App.CastList.Add(new CastMember());
            App.currentFileGlobals.NeedsSave = true;
        }

        private void ClearCast_Click(object sender, RoutedEventArgs e)
        {
            // Clearing goes through a CastList object, not straight to App.CastList.
            CastList cl = new CastList();
            cl.Clear();
            App.currentFileGlobals.NeedsSave = true;
        }

        private void AddPlotNote_Click(object sender, RoutedEventArgs e)
        {
            PlotNote pn = new PlotNote();
            // Plot notes start white and free notes start antique white.
            pn.BackGroundColor = Brushes.White;
            App.PlotNotes.Add(pn);
            App.currentFileGlobals.NeedsSave = true;
        }

        private void DeletePlotNote_Click(object sender, RoutedEventArgs e)
        {
            // With no note selected nothing is removed and the save flag stays as it was.
            if (lbPlotNotes.SelectedItem == null) return;
            App.PlotNotes.Remove((PlotNote)lbPlotNotes.SelectedItem);
            App.currentFileGlobals.NeedsSave = true;
        }

        private void AddFreeNote_Click(object sender, RoutedEventArgs e)
        {
            FreeNote fn = new FreeNote();
            fn.BackGroundColor = Brushes.AntiqueWhite;
            App.FreeNotes.Add(fn);
            App.currentFileGlobals.NeedsSave = true;
        }

        private void DeleteFreeNote_Click(object sender, RoutedEventArgs e)
        {
            if (lbFreeNotes.SelectedItem == null) return;
            App.FreeNotes.Remove((FreeNote)lbFreeNotes.SelectedItem);
            App.currentFileGlobals.NeedsSave = true;
        }

        /// <summary>
        /// Reads free notes from a text file of &lt;note&gt; entries, in place of the current ones.
        /// </summary>
        private void ImportNotes_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            if (dlg.ShowDialog() != true) return;

            FreeNoteManager fnm = new FreeNoteManager();
            // Load's result is compared with the string "No Notes"; that notice fades over 2
            // seconds.
            if (fnm.Load(File.ReadAllText(dlg.FileName)) == "No Notes")
            {
                messageFlasher mf = new messageFlasher();
                mf.Flash("No Notes", btnImportNotes, 0, 30, "normal");
            }
            // The save flag is set even when the file held no notes.
            App.currentFileGlobals.NeedsSave = true;
        }
    }
}
