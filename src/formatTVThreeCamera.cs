/*
 * Lays out the current script as a three-camera TV script in a C1PrintDocument, with all the work
 * done from the constructor. The constructor reads the "threecam" settings from formatManager and
 * sets up page layout, header, footer and an optional title sheet. It then walks App.CurrentScript
 * twice: first to collect each scene's distinct speaking characters into a list kept in scene
 * order, then to render each ScenePart through the private format and write helpers. The act and
 * scene counters, the teaser flag and the last speaker are locals of that second pass and are
 * handed to the helpers, each of which appends blocks with RenderBlock. formatDialogue measures
 * each speech block against the room left on the page and moves it to a new page when it would not
 * fit, adding (MORE) and (CONT'D) marks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Xml.Serialization;

namespace QuasaNor
{
    /// <summary>
    /// The class has no fields; every value lives in constructor locals or helper parameters, so
    /// creating an instance is what formats the document.
    /// </summary>
    internal class formatTVThreeCamera
    {
        /// <summary>
        /// addTitleSheet and addEndMarker take effect only when true, and null counts as false.
        /// pageNumbers and ph go only to the header and footer builders.
        /// </summary>
        public formatTVThreeCamera(PrintDocumentViewer dv, C1.C1Preview.C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
        {
            // Format Process
            //
            // 1. Create Title Sheet
            // 2. Collect the characters of each scene
            // 3. perform formatting
            //		- Dialog
            //		- Stage Direction
            //		- Parentheticals (located before dialog - handled as dialog)
            //		- Transitions
            //		- Figure Out:	[ Is this new act?  Is this the first scene? ]
            //		- Heading <= Add Scene number based upon iterator
            //

            // bring in title sheet if necessary
            var format = "threecam";
            var pd = pdIn;
            // formatSettings is read by key throughout; a missing key such as "fontName",
            // "FirstActIsTeaser" or a margin key throws KeyNotFoundException from the Dictionary
            // indexer.
            var fm = new formatManager(format);        // to extract formatSettings from fm
            Dictionary<string, string> formatSettings = fm.formatSettings;

            // Only the left, top and bottom margins are set here. The right margin keeps whatever
            // value the document already had, and formatDialogue later subtracts it when working
            // out the text width.
            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";

            // initialize formatted page
            pd.Style.FontName = formatSettings["fontName"];
            // Int32.Parse throws FormatException if the fontSize setting is not a whole number.
            // The helpers parse the same string again.
            pd.Style.FontSize = Int32.Parse(formatSettings["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            pd.StartDoc();

            // render header and footer | pg numbers if requested
            HeaderFooter hf = new HeaderFooter();
            pd.PageLayout.PageHeader = hf.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = hf.GenerateFooter(pageNumbers);

            // if title sheet selected 
            if (addTitleSheet != null && addTitleSheet == true) {
                TitleSheet ts = new TitleSheet();
                // The title sheet is rendered before the page-numbering reset below, so it lies
                // outside the numbering that starts at 1.
                ts.generateTitleSheet(pd, format);
            }


            // This zero-height empty block takes no space. It exists to carry the
            // PageNumberingChange, which sets the page number to 1 at this point in the document.
            C1.C1Preview.RenderEmpty blank = new C1.C1Preview.RenderEmpty(pd);
            blank.PageNumberingChange = new C1.C1Preview.PageNumberingChange(C1.C1Preview.PageNumberingChangeModeEnum.Set, 1);
            blank.Height = "0in";
            pd.RenderBlock(blank);

            var fullScript = App.CurrentScript;

            // characterNames is a comma-terminated list for the scene being scanned, such as
            // "ANNA,BOB,".
            var characterNames = String.Empty;
            var firstScene = true;
            var lastCharacter = String.Empty;


            // one entry of characters for every scene
            ObservableCollection<String> charactersList = new ObservableCollection<string>();
            // The list gets one empty slot per Scene Header, so the second pass can read
            // charactersList[index] in header order. A scene with no dialog keeps "".
            foreach (ScenePart p in fullScript) { if (p.Type == "Scene Header") { charactersList.Add(""); } }

            {
                // sceneNumber starts at -1 because the first header stores nothing. Each later
                // header first increments it and then stores the scene that has just ended, so
                // slot k always holds scene k.
                int sceneNumber = -1;
                foreach (ScenePart p in fullScript)
                {
                    // find all characternames in scene that are not repeated
                    if (p.Type == "Dialog" && p.CharacterName != null && ("," + characterNames).Contains("," + p.CharacterName + ",") == false) {
                        characterNames = characterNames + p.CharacterName + ",";
                    }

                    // at each scene header store the characters of the previous scene
                    if (p.Type == "Scene Header")
                    {
                        // Only the first Scene Header is marked "Start of Act" here.
                        // characterNames is not cleared at this point, so dialog that comes before
                        // the first header is counted toward the first scene.
                        if (firstScene == true)
                        {
                            p.ActStart = "Start of Act";
                            firstScene = false;
                        }
                        else
                        {
                            sceneNumber++;
                            if (characterNames.EndsWith(","))
                            {
                                characterNames = characterNames.Remove(characterNames.Length - 1, 1);
                            }
                            // Here "ANNA,BOB" becomes "(ANNA,BOB)". An empty list gives "()",
                            // which the next line turns into "".
                            charactersList[sceneNumber] = "(" + characterNames.ToString() + ")";
                            charactersList[sceneNumber] = charactersList[sceneNumber].Replace("()", "");
                            characterNames = String.Empty;
                        }
                    }
                }

                // characters of the last scene
                if (characterNames.Length > 0 && sceneNumber + 1 < charactersList.Count)
                {
                    if (characterNames.EndsWith(","))
                    {
                        characterNames = characterNames.Remove(characterNames.Length - 1, 1);
                    }
                    charactersList[sceneNumber + 1] = "(" + characterNames.ToString() + ")";
                    charactersList[sceneNumber + 1] = charactersList[sceneNumber+1].Replace("()", "");
                }

                // actNumber 0 marks teaser mode until the teaser is closed; sceneForAct counts
                // scenes within the current act.
                int actNumber = 1;
                int sceneForAct = 1;
                int index = 0;
                // startWithTeaser is set once the teaser header is written, so that the next Scene
                // Header closes the teaser.
                var startWithTeaser = false;

                // The comparison is exact and case-sensitive, so only the string "true" turns the
                // teaser on.
                if (formatSettings["FirstActIsTeaser"] == "true")
                {
                    actNumber = 0;
                }

                {
                	foreach (ScenePart p in fullScript)
                	{
                    switch (p.Type)
                    {
                        case "Scene Header":
                            string charactersInCurrentScene = null;
                            // index follows the same Scene Header order as the first pass. After
                            // the increment it counts the headers seen so far, including this one.
                            charactersInCurrentScene = charactersList[index];

                                index++;
                            
                            if (charactersInCurrentScene.EndsWith(","))
                            {
                                charactersInCurrentScene.Remove(charactersInCurrentScene.Length - 1, 1);
                            }

                            // The teaser covers exactly one scene. The next header writes END OF
                            // TEASER whatever its ActStart, and then opens act one, scene one on a
                            // new page.
                            if (startWithTeaser == true) // true only until the first act, teaser only applies to beginning
                            {
                                WriteTeaserTrailer(pd, "1.0");
                                throwPage(pd);
                                actNumber = 1;
                                sceneForAct = 1;
                                startWithTeaser = false;
                                formatSceneHeader(pd, p.Location, p.SceneHeader, p.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], charactersInCurrentScene, actNumber, sceneForAct);
                            }
                            else if (actNumber == 0 && p.ActStart == "Start of Act")
                            {
                                // With the teaser on, the first header meets actNumber 0 and the
                                // "Start of Act" mark from the first pass. It gets a teaser
                                // heading, and no page is thrown before it.
                                WriteTeaserHeader(pd, p.Location, p.SceneHeader, p.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], charactersInCurrentScene, actNumber, sceneForAct);
                                startWithTeaser = true;
                            }
                            else if (actNumber > 0 && p.ActStart == "Start of Act")
                            {
                                // The first scene opens act one; every later act start closes
                                // the act before it.
                                if (index > 1)
                                {
                                    WriteActTrailer(pd, actNumber, "1.0");
                                    throwPage(pd);
                                    actNumber++;
                                }
                                // Every act start resets the scene count. The very first scene
                                // takes this path with index 1 and so opens act one without
                                // writing a trailer.
                                sceneForAct = 1;
                                formatSceneHeader(pd, p.Location, p.SceneHeader, p.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], charactersInCurrentScene, actNumber, sceneForAct);
                            }
                            else
                            {
                                // Each ordinary scene begins on a new page and counts up within
                                // its act; the third header of act one prints "Scene 3".
                                throwPage(pd);
                                sceneForAct++;
                                formatSceneHeader(pd, p.Location, p.SceneHeader, p.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], charactersInCurrentScene, actNumber, sceneForAct);
                            }

                            // Clearing lastCharacter at headers and transitions limits CONT'D to a
                            // speaker who follows their own dialogue in the same scene, possibly
                            // with stage directions in between.
                            lastCharacter = String.Empty;
                            break;

                        case "Transition":
                            formatBlank(pd);
                            formatTransition(pd, p.Transition, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["transitionLeftMargin"], C1.C1Preview.AlignHorzEnum.Right);
                            lastCharacter = String.Empty;
                            break;

                        case "Stage Direction":
                            var sceneDirection = p.SceneDirection;
                            if (sceneDirection == null) {
                                // continue moves on to the next ScenePart and leaves lastCharacter
                                // unchanged.
                                continue;
                            }
                            formatStageDirection(pd, sceneDirection, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["stageDirectionLeftMargin"], formatSettings["stageDirectionRightMargin"]);
                            break;

                        case "Dialog":
                            formatDialogue(pd, p.CharacterName, p.Dialog, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"], formatSettings["parentheticalLeftMargin"], formatSettings["dialogLeftMargin"], formatSettings["dialogRightMargin"], formatSettings["dialogPageBreaking"], lastCharacter);
                            // lastCharacter is updated only after the call, so formatDialogue
                            // compares against the previous speaker.
                            lastCharacter = p.CharacterName;
                            break;

                        default:
                            break;
                    }
                	}

                {
                                // The end marker uses the final actNumber; after three act starts
                                // it reads "END OF ACT " followed by numToWord's word for 3,
                                // upper-cased.
                                if (addEndMarker != null && addEndMarker == true) { // add end of show/act
                                    formatBlank(pd);

                                    var writeEndMarker = new C1.C1Preview.RenderTable();

                                    numToWord number = new numToWord(actNumber);

                                    writeEndMarker.Cells[0, 0].Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
                                    writeEndMarker.Cells[0, 0].Style.FontUnderline = true;
                                    writeEndMarker.Cells[0, 0].Text = "END OF ACT " + number.word.ToUpper();
                                    // Row 1 is a single space, which gives a blank line between
                                    // the two underlined marks.
                                    writeEndMarker.Cells[1, 0].Text = " ";
                                    writeEndMarker.Cells[2, 0].Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
                                    writeEndMarker.Cells[2, 0].Style.FontUnderline = true;
                                    writeEndMarker.Cells[2, 0].Text = "END OF SHOW";

                                    pd.RenderBlock(writeEndMarker);
                                }
                            
                }
            }
            }

            return;
        }

        /// <summary>
        /// Ends the current page: writes an empty render object with a breaking
        /// page attribute and renders it into the document.
        /// </summary>
        private void throwPage(C1.C1Preview.C1PrintDocument pd)
        {
            // With BreakBefore set to Page, this empty block starts a new page, and whatever is
            // rendered next follows it on that page.
            var renderEmpty = new C1.C1Preview.RenderEmpty();
            renderEmpty.BreakBefore = C1.C1Preview.BreakEnum.Page;
            pd.RenderBlock(renderEmpty);
        }

        private void WriteTeaserHeader(C1.C1Preview.C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, string charactersInScene, int actNumber, int sceneNumber)
        {
            // A single-column centred table: row 0 is empty, row 2 holds the quoted episode title,
            // row 4 holds the underlined "TEASER", and rows 1, 3 and 5 are spacers.
            var renderTitle = new C1.C1Preview.RenderTable();
            // EpisodeTitle is read from App.MetaData. If MetaData is null, the property access
            // throws.
            ScriptMetaData metaData = App.MetaData;

            renderTitle.Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
            renderTitle.Cells[4, 0].Style.FontUnderline = true;

            renderTitle.Cells[0, 0].Text = ""; // add no title
            renderTitle.Cells[1, 0].Text = " ";
            renderTitle.Cells[2, 0].Text = "\"" + metaData.EpisodeTitle + "\"";
            renderTitle.Cells[3, 0].Text = " ";
            renderTitle.Cells[4, 0].Text = "TEASER";
            renderTitle.Cells[5, 0].Text = " ";

            pd.RenderBlock(renderTitle);

            formatBlank(pd);

            // With location "INT", sceneHeader "KITCHEN" and TOD "DAY", this yields "INT. KITCHEN
            // - DAY".
            var sceneHeaderString = location + ". " + sceneHeader + " - " + TOD;

            var renderSceneHeader = new C1.C1Preview.RenderTable(pd);
            renderSceneHeader.Style.FontUnderline = true;
            // Column 0 is empty and acts as an indent of leftMargin inches; a value of "1.5"
            // becomes "1.5in". The text goes in column 1.
            renderSceneHeader.Cols[0].Width = leftMargin + "in";
            renderSceneHeader.Cells[0, 1].Text = sceneHeaderString;
            pd.RenderBlock(renderSceneHeader);

            var renderCharacters = new C1.C1Preview.RenderTable(pd);

            renderCharacters.Cols[0].Width = leftMargin + "in";
            renderCharacters.Cells[0, 1].Text = charactersInScene;
            
            pd.RenderBlock(renderCharacters);
            formatBlank(pd);
        }

        private void WriteActTrailer(C1.C1Preview.C1PrintDocument pd, int actNumber, string leftMargin)
        {
            formatBlank(pd);

            var renderEndOfAct = new C1.C1Preview.RenderTable();
            // The constructor passes "1.0", which gives a 1-inch indent column before the centred
            // "END OF ACT" text.
            renderEndOfAct.Cols[0].Width = leftMargin + "in";

            numToWord number = new numToWord(actNumber);

            renderEndOfAct.Cells[0,1].Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
            renderEndOfAct.Cells[0,1].Style.FontUnderline = true;
            renderEndOfAct.Cells[0, 1].Text = "END OF ACT " + number.word.ToUpper();
            pd.RenderBlock(renderEndOfAct);
        }

        private void WriteTeaserTrailer(C1.C1Preview.C1PrintDocument pd, string leftMargin)
        {
            formatBlank(pd);
            var renderEndOfTeaser = new C1.C1Preview.RenderTable();
            renderEndOfTeaser.Cols[0].Width = leftMargin + "in";

            renderEndOfTeaser.Cells[0, 1].Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
            renderEndOfTeaser.Cells[0, 1].Style.FontUnderline = true;
            renderEndOfTeaser.Cells[0, 1].Text = "END OF TEASER";

            pd.RenderBlock(renderEndOfTeaser);
        }

        /// <summary>
        /// Maps 1 to "A" through 26 to "Z", and any n above 26 to its digits: Alphabetic(3) is "C"
        /// and Alphabetic(27) is "27". An n of 0 or less indexes outside letters and throws.
        /// </summary>
        private string Alphabetic(Int32 n)
        {
            var letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            if (n > 26)
            {
                return n.ToString();
            }
            return letters[n-1].ToString();
        }

        private void formatDialogue(C1.C1Preview.C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin, string parentheticalLeftMargin, string dialogLeftMargin, string dialogRightMargin, string dialogPageBreaking, string lastCharacter)
        {
            // renderFormattedText turns the dialog text into RenderParagraphs. dialogPageBreaking
            // is passed straight through to it.
            renderFormattedText formatDialogPart = new renderFormattedText(dialog, fontName, Int32.Parse(fontSize), false, false, false, false, false, dialogPageBreaking);

            Collection<C1.C1Preview.RenderParagraph> formattedParagraphs = formatDialogPart.formattedParagraph;
            Collection<dialogPart> linesToPlace = new Collection<dialogPart>();
            bool newBlock = true;
            dialogPart currentDialog = new dialogPart();
            foreach (C1.C1Preview.RenderParagraph paragraph in formattedParagraphs)
            {
                // Empty paragraphs are dropped; they neither start nor finish a part.
                if (paragraph.Text.Length > 0)
                {
                    paragraph.Style.LineSpacing = 150F;

                    if (newBlock == true)
                    {
                        currentDialog = new dialogPart();
                        newBlock = false;
                    }
                    // A paragraph beginning with "(" is held as the parenthetical of the part in
                    // progress, and the next non-parenthetical paragraph completes the part. For
                    // example, "(softly)", "Hi.", "Bye." gives two parts: {(softly), Hi.} and {no
                    // parenthetical, Bye.}. Two "(" lines in a row overwrite each other, and a
                    // parenthetical with no dialogue after it is never placed.
                    if (paragraph.Text.StartsWith("("))
                    {
                        currentDialog.stageDirection = paragraph;


                    }
                    else
                    {
                        currentDialog.dialog = paragraph;
                        linesToPlace.Add(currentDialog);
                        newBlock = true;

                    }
                }
            }

            {

                // check space requirements to prevent page split

                foreach (dialogPart singleDialog in linesToPlace)
                {
                    //Single text container
                    C1.C1Preview.RenderTable textContainer = new C1.C1Preview.RenderTable(3, 1);
                    // The container has three rows: the character name in row 0, the parenthetical
                    // and dialogue in row 1, and row 2, the table whose cell [0,1] may later
                    // receive "(MORE)".
                    C1.C1Preview.RenderTable characterNameArea = new C1.C1Preview.RenderTable(1, 2);
                    C1.C1Preview.RenderTable dialogArea = new C1.C1Preview.RenderTable(1, 3);
                    C1.C1Preview.RenderTable splitWarning = new C1.C1Preview.RenderTable(1, 3);

                    textContainer.ColumnSizingMode = C1.C1Preview.TableSizingModeEnum.Fixed;
                    textContainer.Cells[0, 0].RenderObject = characterNameArea;
                    textContainer.Cells[1, 0].RenderObject = dialogArea;
                    textContainer.Cells[2, 0].RenderObject = splitWarning;

                    characterNameArea.Cols[0].Width = characterNameLeftMargin + "in";
                    dialogArea.Cols[0].Width = dialogLeftMargin + "in";
                    // The dialogue text column takes its width from the dialogRightMargin setting.
                    dialogArea.Cols[1].Width = dialogRightMargin + "in";

                    splitWarning.Cols[0].Width = characterNameLeftMargin + "in";

                    splitWarning.KeepTogether = dialogArea;

                    textContainer.SplitVertBehavior = C1.C1Preview.SplitBehaviorEnum.SplitIfNeeded;  // allow split between dialogue and scene header, dialogue and transition

                    // Only the first part of a speech gets the character name; later parts leave
                    // the name cell empty unless they are moved to a new page below.
                    if (linesToPlace.IndexOf(singleDialog) == 0)
                    {
                        // if this dialog is consecutive to the last character, write "(cont'd)" on the first line after charactername
                        if (characterName == lastCharacter)
                        {
                            characterNameArea.Cells[0, 1].Text = characterName + " (CONT'D)";
                            // lastCharacter is a parameter, so clearing it here has no effect on
                            // the caller's variable.
                            lastCharacter = String.Empty;
                        }
                        else
                        {
                            characterNameArea.Cells[0, 1].Text = characterName;

                        }
                    }

                    // stageDirection is still null when no parenthetical came before this
                    // dialogue.
                    dialogArea.Cells[0, 1].RenderObject = singleDialog.stageDirection;
                    dialogArea.Cells[1, 1].RenderObject = singleDialog.dialog;

                    // format compiled block
                    var pageNumberBeforeSplit = pd.CurrentPage.PageNo;

                    var pageSettings = pd.PageLayout.PageSettings;

                    // The usable text width in page-width units, used as the width for measuring
                    // the container.
                    var textWidth = pageSettings.Width.Value - pageSettings.LeftMargin.Value - pageSettings.RightMargin.Value;

                    // Both the available height and the measured height are divided by the same
                    // 300 below, so they are compared on one scale.
                    double availableSpace = (pd.AvailableBlockFlowHeight);
                    
                    availableSpace = availableSpace / 300; // this approximates a 0.5" flat buffer at bottom

                     // The block is added to the body before CalcSize so it is measured in the
                     // document, and taken out again so that RenderBlock places it once.
                     pd.Body.Children.Add(textContainer);

                     // Auto height lets CalcSize report the full height the block needs at this
                     // width.
                     var sizeDocument = textContainer.CalcSize(new C1.C1Preview.Unit(textWidth, pageSettings.Width.Units), C1.C1Preview.Unit.Auto);
                     pd.Body.Children.Remove(textContainer);
                    var result = sizeDocument.Height / 300;

                    // With 2.0 available, a block measuring 1.8 gives 2.3, which is more than 2.0,
                    // so it moves to the next page. A block of 1.2 gives 1.7 and is rendered in
                    // place.
                    if ( result + 0.5 > availableSpace)
                    {
                        // if it will, write charactername (cont'd), write (more)
                        characterNameArea.Cells[0, 1].Text = characterName; // remove the cont'd
                        // Looks at the last block in the body. If it is a table holding a table in
                        // row 2, "(MORE)" is written into that table and this block gets
                        // "(CONT'D)".
                        var bodyBlocks = pd.Pages[pageNumberBeforeSplit - 1].Document.Body.Children;
                        var blockBeforeSplit = bodyBlocks[bodyBlocks.Count - 1];

                        if (blockBeforeSplit is C1.C1Preview.RenderTable)
                        {
                            C1.C1Preview.RenderTable renderTableBeforeSplit = (C1.C1Preview.RenderTable)blockBeforeSplit;
                            // A match here is a previous dialogue container from this call, with
                            // its row 2 table. A formatBlank spacer is a RenderText, so it fails
                            // the type check; the first part of a speech therefore never gets a
                            // (MORE) before it.
                            var renderObjectBeforeSplit = renderTableBeforeSplit.Cells[2, 0].RenderObject;
                            if (renderObjectBeforeSplit is C1.C1Preview.RenderTable)
                            {
                                C1.C1Preview.RenderTable renderSameRowMore = (C1.C1Preview.RenderTable)renderObjectBeforeSplit;
                                renderSameRowMore.Cells[0, 1].Text = "(MORE)";
                                // CONT'D is added only when the (MORE) has been written above it.
                                characterNameArea.Cells[0, 1].Text = characterName + " (CONT'D)";

                            }
                        }

                        C1.C1Preview.RenderEmpty theDivider = new C1.C1Preview.RenderEmpty();
                        // BreakAfter set to Page makes everything rendered after this block begin
                        // on a new page. A blank line follows, and then the whole container.
                        theDivider.BreakAfter = C1.C1Preview.BreakEnum.Page;
                        pd.RenderBlock(theDivider);

                        formatBlank(pd);

                        //full textblock to next page
                        pd.RenderBlock(textContainer);
                    }
                    else
                    {
                        pd.RenderBlock(textContainer);
                    }

                }
            }

            // A blank line follows the whole speech, not each part.
            formatBlank(pd);
        }

        private void formatTransition(C1.C1Preview.C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, C1.C1Preview.AlignHorzEnum alignHorzEnum)
        {
            // "CUT TO" becomes "CUT TO:", while "FADE OUT:" is left as it is. A null transition
            // throws at EndsWith.
            if (transition.EndsWith(":") == false)
            {
                transition += @":";
            }

            var renderTransition = new C1.C1Preview.RenderText(pd);  // render text and renderrichtext handle page splitting
            renderTransition.Style.FontName = fontName;
            renderTransition.Style.FontSize = Int32.Parse(fontSize);
            renderTransition.Style.FontUnderline = true;
            renderTransition.Text = transition;
            renderTransition.Style.TextAlignHorz = alignHorzEnum;
            pd.RenderBlock(renderTransition);

            formatBlank(pd);
        }

        private void formatSceneHeader(C1.C1Preview.C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, string charactersInScene, int actNumber, int sceneNumber)
        {
            var number = new numToWord(actNumber);

            var renderTitle = new C1.C1Preview.RenderTable();
            renderTitle.Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Center;
            renderTitle.Cols[0].Width = leftMargin + "in";
            // Row 1 is left empty, which gives a gap between "ACT ..." and "Scene N".
            renderTitle.Cells[0, 0].Text = "ACT " + number.word.ToUpper();
            // sceneNumber is the count within the act passed in by the constructor, not a count
            // across the whole script.
            renderTitle.Cells[2, 0].Text = "Scene " + sceneNumber; 
            pd.RenderBlock(renderTitle);

            formatBlank(pd);

            var sceneHeaderString = location + ". " + sceneHeader + " - " + TOD;

            var renderSceneHeader = new C1.C1Preview.RenderTable(pd);
            renderSceneHeader.Style.FontUnderline = true;

            renderSceneHeader.Cols[0].Width = leftMargin + "in";
            renderSceneHeader.Cells[0, 1].Text = sceneHeaderString;
            pd.RenderBlock(renderSceneHeader);

            var renderCharacters = new C1.C1Preview.RenderTable(pd);

            // The character line is not underlined, unlike the scene header row above it.
            renderCharacters.Style.FontUnderline = false;

            renderCharacters.Cols[0].Width = leftMargin + "in";
            renderCharacters.Cells[0, 1].Text = charactersInScene;
            pd.RenderBlock(renderCharacters);
            formatBlank(pd);
        }

        private void formatStageDirection(C1.C1Preview.C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin, string rightMargin)
        {
            renderFormattedText formatStageDirectionPart = new renderFormattedText(sceneDirection, fontName, Int32.Parse(fontSize), false, false, true, false, false, "none");

           Collection<C1.C1Preview.RenderParagraph> formattedParagraphs = formatStageDirectionPart.formattedParagraph;

            var renderStageDirectionContainer = new C1.C1Preview.RenderTable();

            renderStageDirectionContainer.Cols[0].Width = leftMargin + "in";

            int currentCellRow = 0; // in top left by default
            foreach (C1.C1Preview.RenderParagraph paragraph in formattedParagraphs)
            {
                // A null paragraph returns before RenderBlock, so neither the rows already filled
                // nor the trailing blank are rendered for this direction.
                if (paragraph == null)
                {
                    return;
                }
                // Each paragraph gets its own row in column 1, and column 0 stays an indent of
                // leftMargin inches.
                renderStageDirectionContainer.Cells[currentCellRow, 1].RenderObject = paragraph;
                currentCellRow++;
            }
            pd.RenderBlock(renderStageDirectionContainer);

            formatBlank(pd);
        }

        private void formatBlank(C1.C1Preview.C1PrintDocument pd)
        {
            // The text is a single space so that the block has a line of height; it serves as the
            // blank line between blocks.
            var blank = new C1.C1Preview.RenderText(pd);
            blank.Text = " ";
            pd.RenderBlock(blank);
        }

        private string getParagraphList(string s)
        {
            var paragraphs = "";
            // Returns everything from the first "<Paragraph" through the last "</Paragraph>". For
            // example, "x<Paragraph>a</Paragraph>y" gives "<Paragraph>a</Paragraph>". A null
            // string or one without "<Paragraph" gives "".
            if (s != null && s.Contains("<Paragraph"))
            {
                paragraphs = s.Substring(s.IndexOf("<Paragraph"));
                // The 12 added is the length of "</Paragraph>", so the closing tag stays in the
                // result.
                paragraphs = paragraphs.Substring(0, paragraphs.LastIndexOf("</Paragraph>") + 12);
            }
            return paragraphs;
        }
    }
}
