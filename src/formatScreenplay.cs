/*
 * Builds a print-ready screenplay in a C1PrintDocument from the script parts in App.CurrentScript,
 * using the font, margins and other settings that formatManager supplies for a named format. The
 * constructor sets up the page, header, footer and optional title sheet, restarts page numbering
 * at 1, then walks the script parts in order and hands each to a formatting helper chosen by its
 * Type. Each helper places its blocks at once with RenderBlock, so the output follows script
 * order, and some helpers read the remaining page height to decide on page breaks. A lastCharacter
 * value carries across parts so that consecutive speeches by one speaker get (CONT'D); scene
 * headers and transitions reset it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using C1.C1Preview;

namespace QuasaNor
{
    class formatScreenplay
    {
        /// <summary>
        /// The protected overload takes the format name, so a derived class can choose another set
        /// of settings.
        /// </summary>
        public formatScreenplay(PrintDocumentViewer dv, C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
            : this(dv, pdIn, addTitleSheet, pageNumbers, addEndMarker, ph, "screenplay")
        {
        }

        /// <summary>
        /// Lays out the script with the settings of the named format. A format with a
        /// FirstActIsTeaser setting is laid out in acts, as the three-camera layout is: each act
        /// opens with its heading (TEASER for a teaser, which holds one scene) and the next act
        /// start closes it with END OF ACT, or END OF TEASER, and a new page.
        /// </summary>
        protected formatScreenplay(PrintDocumentViewer dv, C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph, string format)
        {
            C1PrintDocument pd = pdIn;

            formatManager fm = new formatManager(format);
            // Settings are read by key with the indexer, so a format missing a key used below
            // throws KeyNotFoundException.
            Dictionary<string, string> scriptFormat = fm.formatSettings;

            // With no left page margin, each block's horizontal position comes from the width of
            // its table's first column, set from the format's margin settings.
            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";

            pd.Style.FontName = scriptFormat["fontName"];
            // int.Parse throws FormatException for a size that is not a whole number, such as
            // "12.5".
            pd.Style.FontSize = int.Parse(scriptFormat["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            // From here on every RenderBlock call places content in order, which lets the helpers
            // measure the space left on the current page.
            pd.StartDoc();

            HeaderFooter hf = new HeaderFooter();
            pd.PageLayout.PageHeader = hf.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = hf.GenerateFooter(pageNumbers);

            // A null addTitleSheet counts as false.
            if (addTitleSheet == true)
            {
                TitleSheet ts = new TitleSheet();
                ts.generateTitleSheet(pd, format);
            }

            RenderEmpty docStart = new RenderEmpty(pd);
            // This zero-height block restarts page numbering at 1 after any title sheet, so the
            // script's first page is numbered 1.
            docStart.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.Start, 1);
            docStart.Height = "0in";
            pd.RenderBlock(docStart);

            ObservableCollection<ScenePart> oc = App.CurrentScript;
            string lastCharacter = string.Empty;

            bool inActs = scriptFormat.ContainsKey("FirstActIsTeaser");
            // Starting at -1 makes the first act increment produce 0, which actTitle prints as
            // TEASER; without a teaser the first act is 1. bool.Parse accepts only "True" or
            // "False", in any case.
            int actNumber = inActs && bool.Parse(scriptFormat["FirstActIsTeaser"]) ? -1 : 0;
            bool firstScene = true;

            foreach (ScenePart p in oc)
            {
                switch (p.Type)
                {
                    // With a teaser, the first scene raises actNumber from -1 to 0 and prints
                    // TEASER; the second scene sees actNumber 0, prints END OF TEASER, breaks the
                    // page and prints ACT ONE; later scenes open an act only when ActStart is
                    // "Start of Act".
                    case "Scene Header":
                        // The first scene always opens an act, and a teaser (act 0) holds one scene.
                        if (inActs && (firstScene || actNumber == 0 || p.ActStart == "Start of Act"))
                        {
                            // The first scene has no earlier act to close.
                            if (!firstScene)
                            {
                                formatActLine(pd, "END OF " + actTitle(actNumber));
                                RenderEmpty b = new RenderEmpty();
                                b.BreakBefore = BreakEnum.Page;
                                pd.RenderBlock(b);
                            }
                            actNumber++;
                            formatActLine(pd, actTitle(actNumber));
                        }
                        firstScene = false;
                        formatSceneHeader(pd, p.Location, p.SceneHeader, p.TOD,
                            scriptFormat["fontName"], scriptFormat["fontSize"], scriptFormat["sceneHeaderLeftMargin"]);
                        // Clearing the speaker means the first speech of a new scene never gets
                        // (CONT'D).
                        lastCharacter = string.Empty;
                        break;
                    case "Stage Direction":
                        // A part with no direction text is skipped and leaves lastCharacter
                        // unchanged, so a speaker continues across it.
                        if (p.SceneDirection == null)
                            break;
                        formatStageDirection(pd, p.SceneDirection, scriptFormat["fontName"],
                            scriptFormat["fontSize"], scriptFormat["stageDirectionLeftMargin"]);
                        break;
                    case "Dialog":
                        formatDialogue(pd, p.CharacterName, p.Dialog, scriptFormat["fontName"], scriptFormat["fontSize"],
                            scriptFormat["characterNameLeftMargin"], scriptFormat["parentheticalLeftMargin"], scriptFormat["parentheticalRightMargin"],
                            scriptFormat["dialogLeftMargin"], scriptFormat["dialogRightMargin"], scriptFormat["dialogPageBreaking"], lastCharacter);

                        // formatDialogue clears only its own copy of lastCharacter, so this
                        // assignment decides what the next speech is compared against.
                        lastCharacter = p.CharacterName;
                        break;
                    case "Transition":
                        // The transitionRightMargin setting becomes the width of the first column,
                        // and the text is right-aligned in the table.
                        formatTransition(pd, p.Transition, scriptFormat["fontName"], scriptFormat["fontSize"],
                            scriptFormat["transitionRightMargin"], AlignHorzEnum.Right);
                        lastCharacter = string.Empty;
                        break;
                }
            }

            if (addEndMarker == true)
            {
                formatBlank(pd);
                // The last act is closed only if at least one scene header opened one.
                if (inActs && !firstScene)
                {
                    formatActLine(pd, "END OF " + actTitle(actNumber));
                }
                // The marker text is centred and underlined in the first cell; the empty second
                // column, 0.5in wide, sits to its right.
                RenderTable rt = new RenderTable();
                rt.Cells[0, 0].Style.TextAlignHorz = AlignHorzEnum.Center;
                rt.Cells[0, 0].Style.FontUnderline = true;
                // Formats without an endMarker setting print THE END.
                rt.Cells[0, 0].Text = scriptFormat.ContainsKey("endMarker") ? scriptFormat["endMarker"] : "THE END";
                rt.Cells[0, 1].Text = "";
                rt.Cols[1].Width = "0.5in";

                pd.RenderBlock(rt);
            }
        }

        /// <summary>
        /// Act 0 is the teaser; act 2 is "ACT TWO".
        /// </summary>
        private string actTitle(int actNumber)
        {
            return actNumber == 0 ? "TEASER" : "ACT " + new numToWord(actNumber).word.ToUpper();
        }

        /// <summary>
        /// A centred, underlined act heading or end-of-act line, followed by a blank line.
        /// </summary>
        private void formatActLine(C1.C1Preview.C1PrintDocument pd, string text)
        {
            RenderText rt = new RenderText(pd);
            rt.Style.TextAlignHorz = AlignHorzEnum.Center;
            rt.Style.FontUnderline = true;
            rt.Text = text;
            pd.RenderBlock(rt);
            formatBlank(pd);
        }

        private void formatDialogue(C1.C1Preview.C1PrintDocument pd, string characterName, string dialog, string fontName,
            string fontSize, string characterNameLeftMargin, string parentheticalLeftMargin, string parentheticalRightMargin,
            string dialogLeftMargin, string dialogRightMargin, string dialogPageBreaking, string lastCharacter)
        {
            //check for a parenthetical
            //if present, record paragraphs and dialog differently

            renderFormattedText rft = new renderFormattedText(
                dialog, fontName, int.Parse(fontSize), false, false, false, false, true, dialogPageBreaking);

            // The dialog text arrives as paragraphs, which are grouped below into parts of an
            // optional parenthetical plus one line of speech.
            Collection<RenderParagraph> rp = rft.formattedParagraph;

            var dp = new Collection<dialogPart>();
            bool beginNewDialogPart = true;
            dialogPart parts = new dialogPart();

            // Example: the paragraphs "(softly)", "Hello." and "Bye." make two parts: the first
            // pairs "(softly)" with "Hello.", the second holds only "Bye.". Empty paragraphs are
            // skipped.
            foreach (RenderParagraph p in rp)
            {
                if (p.Text.Length > 0)
                {
                    if (beginNewDialogPart)
                    {
                        parts = new dialogPart();
                        beginNewDialogPart = false;
                    }

                    // A parenthetical is held in the open part until a speech paragraph completes
                    // it; a second parenthetical before that replaces the first.
                    if (p.Text.StartsWith("("))
                    {
                        parts.stageDirection = p;
                    }
                    else
                    {
                        parts.dialog = p;
                        dp.Add(parts);
                        beginNewDialogPart = true;
                    }
                }
            }

            foreach (dialogPart p in dp)
            {
                // Each part is a four-row, one-column layout table whose rows hold nested tables
                // for the name, parenthetical, speech and a trailing row; in each nested table the
                // first column is an indent and the second holds the text.
                RenderTable rtFormat = new RenderTable(4, 1);
                RenderTable rtCharacter = new RenderTable(1, 2);
                RenderTable rtStageDirection = new RenderTable(1, 3);
                RenderTable rtDialog = new RenderTable(1, 3);
                RenderTable rtDialogKeepTogether = new RenderTable(1, 3);

                rtFormat.ColumnSizingMode = TableSizingModeEnum.Fixed;
                rtFormat.Cells[0, 0].RenderObject = rtCharacter;
                rtFormat.Cells[1, 0].RenderObject = rtStageDirection;
                rtFormat.Cells[2, 0].RenderObject = rtDialog;
                rtFormat.Cells[3, 0].RenderObject = rtDialogKeepTogether;

                rtCharacter.Cols[0].Width = characterNameLeftMargin + "in";
                rtStageDirection.Cols[0].Width = parentheticalLeftMargin + "in";
                rtStageDirection.Cols[1].Width = parentheticalRightMargin + "in";
                rtDialog.Cols[0].Width = dialogLeftMargin + "in";
                rtDialog.Cols[1].Width = dialogRightMargin + "in";
                rtDialogKeepTogether.Cols[0].Width = characterNameLeftMargin + "in";

                // Tying the fourth row to the speech row keeps them on the same page, and that
                // row's second cell is where a later page break writes (MORE).
                rtDialogKeepTogether.KeepTogether = rtDialog;

                rtFormat.SplitVertBehavior = SplitBehaviorEnum.SplitIfLarge;

                // Only the first part carries the character name; later parts of the same speech
                // print under it without a name.
                if (dp.IndexOf(p) == 0)
                {
                    if (characterName == lastCharacter)
                    {
                        rtCharacter.Cells[0, 1].Text = characterName + " (CONT'D)";
                        lastCharacter = string.Empty;
                    }
                    else
                    {
                        rtCharacter.Cells[0, 1].Text = characterName;
                    }
                }

                rtStageDirection.Cells[0, 1].RenderObject = p.stageDirection;
                rtDialog.Cells[0, 1].RenderObject = p.dialog;


                int currPageNo = pd.CurrentPage.PageNo;
                C1PageSettings ps = pd.PageLayout.PageSettings;
                // The usable width is the page width minus the side margins, in the page's own
                // units, so that the block is measured as it will be laid out.
                double pageWidth = ps.Width.Value - ps.LeftMargin.Value - ps.RightMargin.Value;
                double freeHeight = pd.AvailableBlockFlowHeight;
                // Heights are divided by 300 and then compared in the same unit as the 0.5
                // allowance below and the 2 used in formatSceneHeader.
                double freeHeightInch = freeHeight / 300;

                // The table has to be in the body before CalcSize can measure it against the page
                // width. It is taken out again so that RenderBlock places it once.
                pd.Body.Children.Add(rtFormat);
                SizeD sd = rtFormat.CalcSize(new Unit(pageWidth, ps.Width.Units), Unit.Auto);
                pd.Body.Children.Remove(rtFormat);
                double objHeight = sd.Height / 300;

                // Example: a block measuring 1.8 with 2.1 left needs 1.8 + 0.5 = 2.3, which
                // exceeds 2.1, so it moves to a new page.
                if (objHeight + 0.5 > freeHeightInch)
                {
                    // This resets the name for the new page, including on later parts that had no
                    // name above.
                    rtCharacter.Cells[0, 1].Text = characterName;
                    // When the last object in the body is a dialog layout table from the previous
                    // part, its trailing row gets (MORE) and this part's name gets (CONT'D); any
                    // other last block leaves the name plain.
                    RenderObject ro1 = pd.Pages[currPageNo - 1].Document.Body.Children[pd.Pages[currPageNo - 1].Document.Body.Children.Count - 1];
                    if (ro1 is RenderTable)
                    {
                        RenderTable rt1 = (RenderTable)ro1;
                        RenderObject ro2 = rt1.Cells[3, 0].RenderObject;
                        if (ro2 is RenderTable)
                        {
                            RenderTable rt2 = (RenderTable)ro2;
                            rt2.Cells[0, 1].Text = "(MORE)";
                            rtCharacter.Cells[0, 1].Text = characterName + " (CONT'D)";
                        }
                    }

                    // The whole block goes to the next page after a blank line rather than
                    // splitting.
                    RenderEmpty b = new RenderEmpty();
                    b.BreakAfter = BreakEnum.Page;
                    pd.RenderBlock(b);

                    formatBlank(pd);
                    pd.RenderBlock(rtFormat);
                }
                else
                {
                    pd.RenderBlock(rtFormat);
                }
            }
            // One blank line follows the whole speech, not each part.
            formatBlank(pd);
        }

        private void formatTransition(C1.C1Preview.C1PrintDocument pd, string transition, string fontName,
            string fontSize, string leftMargin, AlignHorzEnum alignHorzEnum)
        {
            // A blank line always separates a transition from the block before it.
            formatBlank(pd);

            RenderTable rt = new RenderTable(pd);
            rt.Cols[0].Width = leftMargin + "in";
            rt.Cells[0, 1].Text = transition;
            rt.Style.TextAlignHorz = alignHorzEnum;

            pd.RenderBlock(rt);
        }

        private void formatSceneHeader(C1.C1Preview.C1PrintDocument pd, string location, string sceneHeader, string TOD,
            string fontName, string fontSize, string leftMargin)
        {
            // A header at the top of an empty page starts without a leading blank line.
            if (!pd.CurrentPage.IsEmpty)
            {
                formatBlank(pd);
            }
            // Example: location "INT", header "KITCHEN" and TOD "NIGHT" give "INT. KITCHEN -
            // NIGHT".
            string allHead = location + ". " + sceneHeader + " - " + TOD;

            RenderTable rt = new RenderTable(pd);
            rt.Cols[0].Width = leftMargin + "in";
            rt.Cells[0, 1].Text = allHead;


            double spaceLeft = pd.AvailableBlockFlowHeight;
            spaceLeft /= 300;
            // With less than 2 left on the page, the header moves to a new page so it is not left
            // at the foot without the scene that follows.
            if (spaceLeft < 2)
            {
                RenderEmpty b = new RenderEmpty();
                b.BreakBefore = BreakEnum.Page;
                pd.RenderBlock(b);
                formatBlank(pd);
            }
            pd.RenderBlock(rt);
            formatBlank(pd);
        }

        private void formatStageDirection(C1.C1Preview.C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin)
        {
            // "none" is passed where dialog passes the format's dialogPageBreaking setting.
            renderFormattedText rft = new renderFormattedText(sceneDirection, fontName, int.Parse(fontSize), false, false, false, false, false, "none");

            Collection<RenderParagraph> rp = rft.formattedParagraph;

            foreach (RenderParagraph p in rp)
            {
                if (p == null)
                    return;

                // Each paragraph gets its own indented table that may split across pages.
                RenderTable rt = new RenderTable();
                rt.Cols[0].Width = leftMargin + "in";
                rt.Cells[0, 1].RenderObject = p;
                rt.RowsSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
                rt.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;

                pd.RenderBlock(rt);
            }
            formatBlank(pd);
        }

        /// <summary>
        /// A single-space line of text acts as the blank line that the other helpers use between
        /// elements.
        /// </summary>
        private void formatBlank(C1.C1Preview.C1PrintDocument pd)
        {
            RenderText b = new RenderText(pd);
            b.Text = " ";
            pd.RenderBlock(b);
        }
    }
}
