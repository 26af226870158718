/*
 * Lays out the current script as a taped drama into the caller's C1PrintDocument. The protected
 * constructor reads font and margin settings from formatManager and sets the page layout, header,
 * footer and an optional title sheet. It restarts numbering at 1, then walks App.CurrentScript in
 * order and renders each part by its Type, skipping unknown types. Scene headings are numbered
 * SC1, SC2 and so on, and each whole speech is measured and moved to a new page when it would not
 * fit. StartDoc is called here; EndDoc is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using C1.C1Report;
using C1.C1Preview;
using System.Windows;

namespace QuasaNor
{
    class formatTapedDrama
    {

        /// <summary>
        /// Public entry point; it passes the fixed format name "tapeddrama" to the protected
        /// constructor, which does all the layout.
        /// </summary>
        public formatTapedDrama(PrintDocumentViewer dv, C1PrintDocument pd, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
            : this(dv, pd, addTitleSheet, pageNumbers, addEndMarker, ph, "tapeddrama")
        {
        }

        /// <summary>
        /// Lays out the script with the settings of the format named by scriptType.
        /// </summary>
        protected formatTapedDrama(PrintDocumentViewer dv, C1PrintDocument pd, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph, string scriptType)
        {
            // Every key read from formatSettings below must exist in the dictionary, and fontSize
            // must parse as an integer, or the lookup or int.Parse throws.
            formatManager formatManager = new formatManager(scriptType);
            Dictionary<string, string> formatSettings = formatManager.formatSettings;
            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";
            pd.Style.FontName = formatSettings["fontName"];
            pd.Style.FontSize = int.Parse(formatSettings["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            // StartDoc must precede every RenderBlock call, including those made by the title
            // sheet.
            pd.StartDoc();
            HeaderFooter headerFooter = new HeaderFooter();
            pd.PageLayout.PageHeader = headerFooter.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = headerFooter.GenerateFooter(pageNumbers);
            // A null addTitleSheet counts as false.
            if(addTitleSheet == true)
            {
                TitleSheet ts = new TitleSheet();
                ts.generateTitleSheet(pd, scriptType);
            }
            // This zero-height block restarts page numbering at 1, so pages after the title sheet
            // count from one.
            RenderEmpty re = new RenderEmpty(pd);
            re.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.SetStartNumber, 1);
            re.Height = "0in";
            pd.RenderBlock(re);
            ObservableCollection<ScenePart> allParts = App.CurrentScript;

            // sceneNum is raised before use, so the first heading is SC1.
            int sceneNum = 0;
            foreach (ScenePart p in allParts)
            {
                switch (p.Type)
                {
                    case "Scene Header":
                        sceneNum++;
                        formatSceneHeader(pd, p.Location, p.SceneHeader, p.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], p.ActStart, sceneNum);
                        continue;
                    case "Stage Direction":
                        // Stage directions with no text are skipped without adding a blank line.
                        string stageDirection = p.SceneDirection;
                        if (stageDirection == null)
                        {
                            continue;
                        }
                        formatStageDirection(pd, stageDirection, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["stageDirectionLeftMargin"]);
                        continue;
                    case "Dialog":
                        formatDialogue(pd, p.CharacterName, p.Dialog, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"], formatSettings["dialogPageBreaking"]);
                        continue;
                    case "Transition":
                        // Transitions reuse the character-name margin as their indent.
                        formatTransition(pd, p.Transition, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"], C1.C1Preview.AlignHorzEnum.Left);
                        continue;
                    default:
                        continue;
                }


            }
            // Two blank lines, then an underlined caption indented by the character-name margin,
            // with the endMarker setting as its text.
            if (addEndMarker == true)
            {
                formatBlank(pd);
                formatBlank(pd);
                RenderTable endCaption = new RenderTable(pd);
                endCaption.Style.FontName = formatSettings["fontName"];
                endCaption.Style.FontSize = int.Parse(formatSettings["fontSize"]);
                endCaption.Style.FontUnderline = true;
                endCaption.Cols[0].Width = formatSettings["characterNameLeftMargin"] + "in";
                endCaption.Cells[0, 1].Text = formatSettings["endMarker"];
                endCaption.Style.TextAlignHorz = C1.C1Preview.AlignHorzEnum.Left;
                pd.RenderBlock(endCaption);
            }
        }

        /// <summary>
        /// Builds one table for the whole speech. Row 0 holds the bold, underlined name with a
        /// colon, and each paragraph from renderFormattedText fills the next row, all in column 1
        /// behind an empty column characterNameLeftMargin inches wide.
        /// </summary>
        private void formatDialogue(C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin, string dialogPageBreaking)
        {

            renderFormattedText rft = new renderFormattedText(dialog, fontName, int.Parse(fontSize), false, false, false, true, false, dialogPageBreaking);
            System.Collections.ObjectModel.Collection<RenderParagraph> paragraphs = rft.formattedParagraph;
            // Starts at 1 so the first paragraph sits in the row under the name.
            int paraCount = 1;
            RenderTable rt = new RenderTable();
            rt.RowsSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
            rt.Cols[0].Width = characterNameLeftMargin + "in";
            rt.Cells[0, 1].Text = characterName + ":";
            rt.Cells[0, 1].Style.FontBold = true;
            rt.Cells[0, 1].Style.FontUnderline = true;

            foreach (RenderParagraph paragraph in paragraphs)
            {
                rt.Cells[paraCount, 1].RenderObject = paragraph;
                paraCount++;
            }

            C1PageSettings ps = pd.PageLayout.PageSettings;


            // Width used for measuring: the page width less both margins, in the page-width units.
            double pageWidth = ps.Width.Value - ps.LeftMargin.Value - ps.RightMargin.Value;
            double availableHeight = pd.AvailableBlockFlowHeight;
            // The available and needed heights are divided by the same 300, so the comparison
            // below stays in one unit.
            double availableInches = availableHeight / 300;
            // The table is measured while it is in the body, so the document styles apply to it.
            pd.Body.Children.Add(rt);
            SizeD neededSize = rt.CalcSize(new Unit(pageWidth, ps.Width.Units), Unit.Auto);
            // Out of the body again, so that RenderBlock places it once.
            pd.Body.Children.Remove(rt);
            double neededHeight = neededSize.Height;
            double neededInches = neededHeight / 300;
            // Half a unit of slack is required: with 2.0 needed and 2.4 available, 2.5 exceeds 2.4
            // and the whole speech moves to the next page.
            if ((neededInches + .5) > availableInches)
            {
                // An empty block with a page break before it pushes the table onto a fresh page,
                // keeping the name and its lines together.
                RenderEmpty renderEmpty = new RenderEmpty();
                renderEmpty.BreakBefore = C1.C1Preview.BreakEnum.Page;
                pd.RenderBlock(renderEmpty);
                pd.RenderBlock(rt);
            }
            else
            {
                pd.RenderBlock(rt);
            }
            formatBlank(pd);
        }

        /// <summary>
        /// Adds a blank line, then the transition in column 1, appending a colon if it is missing:
        /// "CUT TO" becomes "CUT TO:". transition must not be null.
        /// </summary>
        private void formatTransition(C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, C1.C1Preview.AlignHorzEnum alignHorzEnum)
        {
            formatBlank(pd);
            if(!transition.EndsWith(":"))
            {
                transition = transition + ":";
            }
            RenderTable rt = new RenderTable();
            rt.Cols[0].Width = leftMargin + "in";
            rt.Cells[0, 1].Text = transition;
            pd.RenderBlock(rt);
        }

        private void formatSceneHeader(C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, string actstart, int sceneNumber)
        {
            // For scene 3 with location "INT", header "KITCHEN" and TOD "DAY", this gives "SC3.
            // INT. KITCHEN - DAY".
            string heading = "SC" + sceneNumber + ". " + location + ". " + sceneHeader + " - " + TOD;
            RenderTable rt = new RenderTable(pd);
            rt.Style.FontUnderline = true;
            rt.Style.FontBold = true;
            rt.Cols[0].Width = leftMargin + "in";
            rt.Cells[0, 1].Text = heading;

            // Every scene after the first starts a new page; the first follows the numbering
            // marker directly.
            if (sceneNumber > 1)
            {
                RenderEmpty renderEmpty = new RenderEmpty();
                renderEmpty.BreakBefore = C1.C1Preview.BreakEnum.Page;
                pd.RenderBlock(renderEmpty);
            }
            formatBlank(pd);
            pd.RenderBlock(rt);
            formatBlank(pd);
        }

        /// <summary>
        /// Each paragraph of the direction goes into its own table indented by leftMargin inches,
        /// and one blank line closes the direction.
        /// </summary>
        private void formatStageDirection(C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin)
        {
            renderFormattedText rft = new renderFormattedText(sceneDirection, fontName, int.Parse(fontSize), false, false, true, true, false, "none");
            System.Collections.ObjectModel.Collection<RenderParagraph> paragraphs = rft.formattedParagraph;
            RenderTable rt;
            foreach (RenderParagraph paragraph in paragraphs)
            {
                rt = new RenderTable(3, 1);
                rt.Cols[0].Width = leftMargin + "in";
                if (paragraph is RenderParagraph)
                    rt.Cells[0, 1].RenderObject = paragraph;
                else
                    return;

                pd.RenderBlock(rt);
            }
            formatBlank(pd);
        }

        /// <summary>
        /// Renders a single space as a blank line used for vertical spacing.
        /// </summary>
        private void formatBlank(C1PrintDocument pd)
        {
            RenderText rt = new RenderText(pd);
            rt.Text = " ";
            pd.RenderBlock(rt);
        }

        /// <summary>
        /// Returns the text from the first "&lt;Paragraph" through the end of the last
        /// "&lt;/Paragraph&gt;"; 12 is that closing tag's length, so the tag is kept. For
        /// "x&lt;Paragraph&gt;a&lt;/Paragraph&gt;y" it returns
        /// "&lt;Paragraph&gt;a&lt;/Paragraph&gt;". Null or tagless input gives an empty string.
        /// </summary>
        private string getParagraphList(string s)
        {
            string retVal = "";
            if (s != null && s.Contains("<Paragraph"))
            {
                retVal = s.Substring(s.IndexOf("<Paragraph"));
                retVal = retVal.Substring(0, retVal.LastIndexOf("</Paragraph>") + 12);
            }
            return retVal;
        }
    }
}
