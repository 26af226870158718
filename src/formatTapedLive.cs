/*
 * Lays out the current script (App.CurrentScript) into a C1PrintDocument, using the "tapedlive"
 * settings returned by formatManager, all within the constructor. The constructor sets margins and
 * the base font, starts the document, and adds the header, footer, an optional title sheet and a
 * page numbering restart. It then walks the scene parts in order and dispatches on Type to private
 * helpers; each helper renders one block and usually a blank line via formatBlank. Scene headers
 * drive the act and scene counters and the page breaks, while lastCharacter carries the previous
 * speaker between parts so that a repeated speaker gets (CONT'D).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing.Printing;
using C1.C1Preview;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace QuasaNor
{
    // define printing properties for "tapedlive" format

    class formatTapedLive
    {
        /// <summary>
        /// Properly format Taped Live formatted screenplay for printing.
        /// </summary>
        /// <param name="dv">PrintDocumentViewer is the output for the print preview.</param>
        /// <param name="pdIn">C1PrintDocument is the container of the current script to be printed.</param>
        /// <param name="addTitleSheet">bool flag indicates whether or not to include the Title Sheet on the printed screenplay.</param>
        /// <param name="pageNumbers">string indicates top, bottom, or none to print the page numbers.</param>
        /// <param name="addEndMarker">bool flag indicates to end the screenplay with the "End Marker" properly formatted.</param>
        /// <param name="ph">string to be printed in the header of the printed script.</param>
        public formatTapedLive(PrintDocumentViewer dv, C1PrintDocument pdIn, Boolean? addTitleSheet, string pageNumbers, Boolean? addEndMarker, string ph)
        {
            string printFormatName = "tapedlive";
            C1PrintDocument pd = pdIn;
            formatManager manager = new formatManager(printFormatName);
            // Settings are read through the Dictionary indexer, so a missing key throws
            // KeyNotFoundException, and fontSize must parse as an integer or Int32.Parse throws.
            Dictionary<string, string> vals = manager.formatSettings;

            pd.PageLayout.PageSettings.LeftMargin = new Unit("0in");
            pd.PageLayout.PageSettings.TopMargin = new Unit("0.5in");
            pd.PageLayout.PageSettings.BottomMargin = new Unit("0.5in");
            pd.Style.FontName = vals["fontName"];
            pd.Style.FontSize = Int32.Parse(vals["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            // Page settings and the base style are set before StartDoc, and all rendering follows
            // it; RenderBlock appends in call order, so the order of calls below is the order on
            // paper.
            pd.StartDoc();
            HeaderFooter hf = new HeaderFooter();
            pd.PageLayout.PageHeader = hf.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = hf.GenerateFooter(pageNumbers);

            // we might have a title sheet .. call it accordingly
            if (addTitleSheet == true)
            {
                // Reached only when addTitleSheet is true; a null flag counts as false, as
                // addEndMarker does below.
                TitleSheet TitleSheet = new TitleSheet();
                TitleSheet.generateTitleSheet(pd, printFormatName);
            }

            // A zero-height empty block that only carries a page numbering restart at 1, so
            // numbering begins again after any title sheet rendered before it.
            RenderEmpty empty = new RenderEmpty(pd);
            empty.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.Restart, 1);
            empty.Height = new Unit("0in");
            pd.RenderBlock(empty);

            ObservableCollection<ScenePart> scenePartList = App.CurrentScript;

            string lastCharacter = String.Empty;
            int actNumber = 0;
            int sceneNumber = 0;
            bool firstSceneInAnAct = true;
            // With a teaser, acts count from -1, so the first act start raises the count to 0,
            // which is rendered as TEASER; otherwise the first act is numbered 1.
            if (vals["FirstActIsTeaser"] == "true")
            {
                actNumber = -1;
            }
            else
            {
                actNumber = 0;
            }

            // actEnded stays false until the first scene heading is rendered, which keeps an END
            // OF ACT line from appearing before the first act; sceneBreaker counts down the two
            // forced act starts.
            bool actEnded = false;
            int sceneBreaker = 2;
            foreach (ScenePart sp in scenePartList)
            {
                switch (sp.Type)
                {
                    case "Scene Header":

                        // the first two Scene Headers always start an act
                        if (sceneBreaker > 0)
                        {
                            // This writes ActStart back onto the shared script objects, so the
                            // first two Scene Headers are marked as act starts in
                            // App.CurrentScript itself, not just for this printout.
                            sp.ActStart = "Start of Act";
                            --sceneBreaker;
                        }

                        if (sp.ActStart == "Start of Act")
                        {
                            // Scene numbers restart with each act; the increment below makes the
                            // first scene of each act Scene 1.
                            sceneNumber = 0;
                            if (actEnded)
                            {
                                formatBlank(pd);

                                // Closes the previous act before the counter advances, so
                                // actNumber still names the act being ended. Example with a
                                // teaser: the second act start sees actNumber 0, prints END OF
                                // TEASER, then moves to act 1. The final act gets no such line.
                                RenderTable endOfActRenderTable = new RenderTable();
                                numToWord endOfActWord = new numToWord(actNumber);
                                endOfActRenderTable.Cells[0, 0].Style.TextAlignHorz = AlignHorzEnum.Center;
                                endOfActRenderTable.Cells[0, 0].Style.FontUnderline = true;
                                endOfActRenderTable.Width = new Unit("6.25in");
                                if ((vals["FirstActIsTeaser"] == "true") && (actNumber == 0))
                                {
                                    endOfActRenderTable.Cells[0, 0].Text = "END OF TEASER";
                                }
                                else
                                {
                                    endOfActRenderTable.Cells[0, 0].Text = "END OF ACT " + endOfActWord.word.ToUpper();
                                }
                                endOfActRenderTable.Cells[0, 1].Text = "";
                                endOfActRenderTable.Cols[1].Width = new Unit("0.5in");
                                pd.RenderBlock(endOfActRenderTable);
                            }
                            ++actNumber;
                        }
                        ++sceneNumber;

                        // firstSceneInAnAct is set true only at its declaration, so only the
                        // script's very first Scene Header skips the page break; every later one
                        // starts a new page followed by a blank line.
                        if (!firstSceneInAnAct)
                        {
                            RenderEmpty emptyRender = new RenderEmpty();
                            emptyRender.BreakBefore = BreakEnum.Page;
                            pd.RenderBlock(emptyRender);
                            formatBlank(pd);
                        }
                        else
                        {
                            firstSceneInAnAct = false;
                        }

                        RenderTable ACTTable = new RenderTable();
                        ACTTable.Style.FontName = vals["fontName"];
                        ACTTable.Style.FontSize = Int32.Parse(vals["fontSize"]);
                        ACTTable.Width = new Unit("6.25in");

                        numToWord actWord = new numToWord(actNumber);
                        ACTTable.Cells[0, 0].Style.TextAlignHorz = AlignHorzEnum.Center;
                        ACTTable.Cells[0, 0].Style.FontUnderline = true;
                        // A teaser heading has no scene line; every other act heading adds a
                        // second row such as "Scene 3".
                        if ((vals["FirstActIsTeaser"] == "true") && (actNumber == 0))
                        {
                            ACTTable.Cells[0, 0].Text = "TEASER";
                        }
                        else
                        {
                            ACTTable.Cells[0, 0].Text = "ACT " + actWord.word.ToUpper();
                            ACTTable.Cells[1, 0].Style.TextAlignHorz = AlignHorzEnum.Center;
                            ACTTable.Cells[1, 0].Style.FontUnderline = true;
                            ACTTable.Cells[1, 0].Text = "Scene " + sceneNumber;
                        }
                        pd.RenderBlock(ACTTable);
                        formatBlank(pd);

                        // Every scene, not only the first, opens with a left-aligned FADE IN:
                        // before the underlined heading.
                        formatTransition(pd, "FADE IN:", vals["fontName"], vals["fontSize"], vals["transitionLeftMargin"], AlignHorzEnum.Left);

                        formatSceneHeader(pd, sp.Location, sp.SceneHeader, sp.TOD, vals["fontName"], vals["fontSize"], vals["sceneHeaderLeftMargin"], actNumber, sceneNumber);
                        // Clearing the previous speaker means the first speaker of a scene is
                        // never marked (CONT'D); stage directions do not clear it, so a speaker
                        // resuming after one is marked.
                        lastCharacter = String.Empty;
                        actEnded = true;

                        break;
                    case "Dialog":
                        // lastCharacter is passed in before being updated, so formatDialogue
                        // compares the current speaker with the previous one.
                        formatDialogue(pd, sp.CharacterName, sp.Dialog, vals["fontName"], vals["fontSize"], vals["characterNameLeftMargin"], vals["parentheticalLeftMargin"], vals["parentheticalRightMargin"], vals["dialogLeftMargin"], vals["dialogRightMargin"], vals["dialogPageBreaking"], lastCharacter);
                        lastCharacter = sp.CharacterName;
                        break;
                    case "Stage Direction":
                        String sceneDirection = sp.SceneDirection;
                        // continue moves on to the next scene part, so a stage direction with no
                        // text renders nothing, not even a blank line.
                        if (sceneDirection == null) continue;
                        formatStageDirection(pd, sceneDirection, vals["fontName"], vals["fontSize"], vals["stageDirectionLeftMargin"], vals["stageDirectionRightMargin"]);
                        break;
                    case "Transition":
                        // Transitions are right-aligned after a blank line and, like scene
                        // headings, break a speaker's run; types not listed here are ignored.
                        formatBlank(pd);
                        formatTransition(pd, sp.Transition, vals["fontName"], vals["fontSize"], vals["transitionLeftMargin"], AlignHorzEnum.Right);
                        lastCharacter = String.Empty;
                        break;

                }

            }
            if (addEndMarker == true)
            {
                formatBlank(pd);
                RenderTable endOfActRenderTable = new RenderTable();
                endOfActRenderTable.Style.FontName = vals["fontName"];
                endOfActRenderTable.Style.FontSize = Int32.Parse(vals["fontSize"]);
                endOfActRenderTable.Cells[0, 0].Style.TextAlignHorz = AlignHorzEnum.Center;
                endOfActRenderTable.Cells[0, 0].Style.FontUnderline = true;
                endOfActRenderTable.Cells[0, 0].Text = vals["endMarker"];
                endOfActRenderTable.Width = new Unit("6.25in");
                pd.RenderBlock(endOfActRenderTable);
            }
        }

        /// <summary>
        /// Renders one Dialog part as stacked tables, one per dialogue paragraph with its
        /// parenthetical above it, and moves a table to a new page with (MORE)/(CONT'D) when it
        /// would not fit.
        /// </summary>
        private void formatDialogue(C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin, string parentheticalLeftMargin, string parentheticalRightMargin, string dialogLeftMargin, string dialogRightMargin, string dialogPageBreaking, String lastCharacter)
        {
            renderFormattedText rft = new renderFormattedText(dialog, fontName, Int32.Parse(fontSize), false, false, false, false, true, dialogPageBreaking);
            Collection<dialogPart> dialogs = new Collection<dialogPart>();

            // Groups paragraphs in order: a non-empty one starting with "(" becomes the
            // parenthetical, and the next non-empty one that does not start with "(" completes the
            // part. Example: "(beat)", "Hello.", "Bye." gives two parts, only the first with a
            // parenthetical. A second parenthetical in a row replaces the first, and one with no
            // dialogue after it is dropped.
            Boolean lookingForDialogFirst = true;
            dialogPart dp = new dialogPart();
            foreach (RenderParagraph rp in rft.formattedParagraph)
            {
                if (rp.Text.Length > 0)
                {
                    rp.Style.LineSpacing = 150;
                    if (lookingForDialogFirst)
                    {
                        dp = new dialogPart();
                        lookingForDialogFirst = false;

                    }
                    if (rp.Text.StartsWith("("))
                    {
                        dp.stageDirection = rp;
                    }
                    else
                    {
                        dp.dialog = rp;
                        dialogs.Add(dp);
                        lookingForDialogFirst = true;
                    }
                }
            }

            foreach (dialogPart p in dialogs)
            {
                // Each part is an outer table of four rows holding nested tables: name,
                // parenthetical, dialogue, and an empty fourth row whose second cell receives
                // (MORE) if the next part moves to a new page. Column 0 of each nested table is
                // the left indent.
                RenderTable rt = new RenderTable();
                RenderTable rt0 = new RenderTable(1, 2);
                RenderTable rt1 = new RenderTable(1, 3);
                RenderTable rt2 = new RenderTable(1, 3);
                RenderTable rt3 = new RenderTable(1, 3);

                rt.ColumnSizingMode = TableSizingModeEnum.Share;

                rt.Cells[0, 0].RenderObject = rt0;
                rt.Cells[1, 0].RenderObject = rt1;
                rt.Cells[2, 0].RenderObject = rt2;
                rt.Cells[3, 0].RenderObject = rt3;
                rt0.Cols[0].Width = new Unit(characterNameLeftMargin + "in");

                rt1.Cols[0].Width = new Unit(parentheticalLeftMargin + "in");
                rt1.Cols[1].Width = new Unit(parentheticalRightMargin + "in");

                rt2.Cols[0].Width = new Unit(dialogLeftMargin + "in");
                rt2.Cols[1].Width = new Unit(dialogRightMargin + "in");

                rt3.Cols[0].Width = new Unit(characterNameLeftMargin + "in");
                rt3.KeepTogether = rt2;

                rt.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;
                // Only the first part carries the character name, with (CONT'D) when the previous
                // scene part had the same speaker.
                if (dialogs.IndexOf(p) == 0)
                {

                    if (characterName == lastCharacter)
                    {
                        rt0.Cells[0, 1].Text = characterName + " (CONT'D)";
                        lastCharacter = String.Empty;
                    }
                    else
                    {
                        rt0.Cells[0, 1].Text = characterName;
                    }
                }

                rt1.Cells[0, 1].RenderObject = p.stageDirection;
                rt2.Cells[0, 1].RenderObject = p.dialog;

                // where do we start placing characters on the page
                int currPageNo = pd.CurrentPage.PageNo;

                C1PageSettings pageSettings = pd.PageLayout.PageSettings;

                Unit pw = pageSettings.Width;
                double pageWidth = pw.Value - pageSettings.LeftMargin.Value - pageSettings.RightMargin.Value;
                double heightAvailableOnPage = pd.AvailableBlockFlowHeight;
                // The available flow height and the measured height below are both divided by 300,
                // so they are compared on the same scale.
                double pageHeightInches = heightAvailableOnPage / 300.0;

                // set object on page to see if it fits
                pd.Body.Children.Add(rt);

                // see how big it is
                SizeD size = rt.CalcSize(new Unit(pageWidth, pageSettings.Width.Units), Unit.Auto);//Width == pw - ml - mr, Height == Auto
                // take it off again, so that RenderBlock places it once
                pd.Body.Children.Remove(rt);
                Double sceneHeight = size.Height;

                double sceneHeightInches = sceneHeight / 300.0; //300 = dpi

                // if the dialog part plus half an inch would go beyond the bottom margin,
                // mark the previous part with (MORE) and continue the dialog on a new page
                if ((sceneHeightInches + 0.5) > pageHeightInches)

                {
                    // Example: 1500 units available gives 5.0; a part of 1400 units gives about
                    // 4.67, plus 0.5 is 5.17, so the part moves. The name row is filled here even
                    // for parts after the first.
                    rt0.Cells[0, 1].Text = characterName;
                    // add "MORE" to lastpage and add a page break
                    RenderObject lastObject = pd.Pages[currPageNo - 1].Document.Body.Children[pd.Pages[currPageNo - 1].Document.Body.Children.Count - 1];
                    if (lastObject is RenderTable)
                    {
                        RenderTable lastTable = (RenderTable)lastObject;
                        RenderObject moreRow = lastTable.Cells[3, 0].RenderObject;
                        // (MORE) and (CONT'D) are added only when that block holds a table in row
                        // 3, column 0, as the dialogue tables built above do; otherwise the moved
                        // part keeps the plain name.
                        if (moreRow is RenderTable)
                        {
                            RenderTable nestedTable = (RenderTable)moreRow;
                            nestedTable.Cells[0, 1].Text = "(MORE)";
                            rt0.Cells[0, 1].Text = characterName + " (CONT'D)";
                        }
                    }

                    // BreakAfter on an empty block forces the page break, and a blank line starts
                    // the new page before the part is rendered again.
                    RenderEmpty emptyTableRender = new RenderEmpty();
                    emptyTableRender.BreakAfter = BreakEnum.Page;
                    pd.RenderBlock(emptyTableRender);
                    formatBlank(pd);

                    // re-generate current scene part
                    pd.RenderBlock(rt);
                }
                else
                {
                    // if it will fit, just add it
                    pd.RenderBlock(rt);
                }

            }
            formatBlank(pd);
        }

        /// <summary>
        /// Places the text in column 1 after an indent column of leftMargin inches; the alignment
        /// is set on the whole table's style.
        /// </summary>
        private void formatTransition(C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, AlignHorzEnum alignHorzEnum)
        {
            RenderTable transitionTable = new RenderTable(pd);
            transitionTable.Cols[0].Width = new Unit(leftMargin + "in");

            transitionTable.Cells[0, 1].Text = transition;
            transitionTable.Style.TextAlignHorz = alignHorzEnum;
            pd.RenderBlock(transitionTable);
        }

        private void formatSceneHeader(C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, int actNumber, int sceneNumber)
        {
            // The heading reads location, period, header, dash, time of day, as in "INT. KITCHEN -
            // DAY", and is rendered underlined after an indent column.
            string fullHeading = location + ". " + sceneHeader + " - " + TOD;
            RenderTable headingTable = new RenderTable(pd);
            headingTable.Style.FontName = fontName;
            headingTable.Style.FontSize = Int32.Parse(fontSize);
            headingTable.Style.FontUnderline = true;

            headingTable.Cols[0].Width = new Unit(leftMargin + "in");
            headingTable.Cells[0, 1].Text = fullHeading;
            pd.RenderBlock(headingTable);
            formatBlank(pd);
        }
        private void formatStageDirection(C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin, string rightMargin)
        {
            renderFormattedText renderedParagraphGroup = new renderFormattedText(sceneDirection, fontName, Int32.Parse(fontSize), false, false, true, false, false, "none");
            Collection<RenderParagraph> paragGroup = renderedParagraphGroup.formattedParagraph;
            RenderTable stageDirection = new RenderTable(1, 3);

            stageDirection.Cols[0].Width = new Unit(leftMargin + "in");
            stageDirection.Cols[1].Width = new Unit(rightMargin + "in");
            int rowCounter = 0;


            foreach (RenderParagraph para in paragGroup)
            {
                // A null paragraph ends the method at once, so none of this stage direction is
                // rendered, not even the paragraphs before it.
                if (para == null)
                {
                    return;
                }
                // Each paragraph is wrapped in parentheses and gets its own row, in the column
                // between the left and right margin columns.
                para.Text = "(" + para.Text + ")";

                stageDirection.Cells[rowCounter, 1].RenderObject = para;
                rowCounter++;
            }
            pd.RenderBlock(stageDirection);
            formatBlank(pd);
        }

        private void formatBlank(C1PrintDocument pd)
        {
            // A single space gives a visible blank line, the spacing used between almost every
            // block in this format.
            RenderText blankLine = new RenderText(pd);
            blankLine.Text = " ";
            pd.RenderBlock(blankLine);
        }

        /// <summary>
        /// Returns the text from the first "&lt;Paragraph" through the end of the last
        /// "&lt;/Paragraph&gt;", 12 being that tag's length; null input or input without
        /// "&lt;Paragraph" gives "". Example:
        /// "&lt;Section&gt;&lt;Paragraph&gt;a&lt;/Paragraph&gt;&lt;/Section&gt;" gives
        /// "&lt;Paragraph&gt;a&lt;/Paragraph&gt;".
        /// </summary>
        private string getParagraphList(string s)
        {
            string paragraph = "";
            if (s != null)
            {
                if (s.Contains("<Paragraph"))
                {
                    paragraph = s.Substring(s.IndexOf("<Paragraph"));
                    paragraph = paragraph.Substring(0, paragraph.LastIndexOf("</Paragraph>") + 12);
                }
            }
            return paragraph;
        }

    }
}
