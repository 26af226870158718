/*
 * Lays out App.CurrentScript as a taped-sitcom script in the given C1PrintDocument, with all the
 * work done in the constructor. It reads fonts and margins from formatManager for "tapedsitcom",
 * sets the page margins, starts the document, and adds the header, the footer and an optional
 * title sheet. A zero-height block then resets page numbering. Each ScenePart is passed by its
 * Type string to a format method, and each of these appends blocks through pd.RenderBlock, so the
 * output follows script order. An optional underlined end marker closes the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.C1Preview;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Printing;
using System.Windows;
using System.Windows.Documents;


namespace QuasaNor
{
    class formatTapedSitcom
    {
        public formatTapedSitcom(PrintDocumentViewer dv, C1PrintDocument pd, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
        {
            string docType = "tapedsitcom";
            // the style settings
            formatManager fm = new formatManager(docType);
            // The keys read here are fontName, fontSize, sceneHeaderLeftMargin,
            // stageDirectionLeftMargin, characterNameLeftMargin, dialogPageBreaking and endMarker.
            // A missing key throws KeyNotFoundException, and fontSize must parse as a whole
            // number, so "12.5" throws FormatException.
            Dictionary<string, string> formatSettings = fm.formatSettings;

            // The left margin is zero because every block is a table whose first column supplies
            // the indent.
            pd.PageLayout.PageSettings.LeftMargin = "0.0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";
            pd.EmfType = System.Drawing.Imaging.EmfType.EmfOnly;

            pd.Style.FontName = formatSettings["fontName"];
            pd.Style.FontSize = int.Parse(formatSettings["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            // Page layout and style must be set before StartDoc, and every RenderBlock must come
            // after it.
            pd.StartDoc();


            HeaderFooter hf = new HeaderFooter();
            pd.PageLayout.PageHeader = hf.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = hf.GenerateFooter(pageNumbers);

            if (addTitleSheet == true)
            {
                TitleSheet ts = new TitleSheet();
                ts.generateTitleSheet(pd, docType);
            }

            RenderEmpty blank = new RenderEmpty(pd);
            // This block takes no space but sets the page number to 1, so numbering of the script
            // proper starts after any title sheet.
            blank.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.Set, 1);
            blank.Height = "0in";
            pd.RenderBlock(blank);

            ObservableCollection<ScenePart> scriptToPrint = App.CurrentScript;
            // Only Scene Header parts advance the counter, so the first header is scene 1.
            int sceneNumber = 0;
            foreach (ScenePart sp in scriptToPrint)
            {
                // Parts whose Type matches none of the four strings produce no output.
                switch (sp.Type)
                {
                    case "Scene Header":
                        sceneNumber++;
                        formatSceneHeader(pd, sp.Location, sp.SceneHeader, sp.TOD, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["sceneHeaderLeftMargin"], sp.ActStart, sceneNumber);
                        break;

                    case "Stage Direction":
                        if (sp.SceneDirection != null)
                            formatStageDirection(pd, sp.SceneDirection, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["stageDirectionLeftMargin"]);
                        break;

                    case "Dialog":
                        formatDialogue(pd, sp.CharacterName, sp.Dialog, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"],formatSettings["dialogPageBreaking"]);
                        break;

                    case "Transition":
                        formatTransition(pd, sp.Transition, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"], AlignHorzEnum.Left);
                        break;
                }

            }

            // The end marker follows two blank lines.
            if (addEndMarker == true)
            {
                formatBlank(pd);
                formatBlank(pd);

                // output some trailer text
                RenderText endMarker = new RenderText(pd);
                endMarker.Style.FontName = formatSettings["fontName"];
                endMarker.Style.FontSize = int.Parse(formatSettings["fontSize"]);
                endMarker.Style.FontUnderline = true;
                endMarker.Text = formatSettings["endMarker"];
                endMarker.Style.TextAlignHorz = AlignHorzEnum.Center;
                pd.RenderBlock(endMarker);
            }
        }
         
            /// <summary>
            /// Lays out dialogue as a three-column table. Column 0 is an indent of
            /// characterNameLeftMargin inches, column 1 holds "NAME:" in row 0 and one formatted
            /// paragraph per row after it, and column 2 is a one-inch right edge.
            /// </summary>
            private void formatDialogue(C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin, string dialogPageBreaking)
        {

             //get the text and its formatting
           renderFormattedText rft = new renderFormattedText(dialog, fontName, int.Parse(fontSize), false, false, false, true, false, dialogPageBreaking);
            Collection<RenderParagraph> renderedDialogue = rft.formattedParagraph;

            // Numbering starts at 1 because row 0 holds the character name.
            int rn = 1; // row number
            RenderTable rtDialogue = new RenderTable();
            rtDialogue.RowsSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;

            rtDialogue.Cols[0].Width = characterNameLeftMargin + "in";
            rtDialogue.Cells[0, 1].Text = characterName + ":";
            rtDialogue.Cells[0, 1].Style.FontBold = true;
            rtDialogue.Cells[0, 1].Style.FontUnderline = true;
            rtDialogue.Cols[2].Width = "1.0in";  // 1" for the right frame edge

            foreach (RenderParagraph rp in renderedDialogue)
            {
                rp.Style.LineSpacing = 150;
                 rtDialogue.Cells[rn, 1].RenderObject = rp;
                 rn++;
               
            }


            C1PageSettings ps = pd.PageLayout.PageSettings;
            // This is the printable width in the page's own units, used to measure the table at
            // the width it will print.
            double width = ps.Width.Value - ps.LeftMargin.Value - ps.RightMargin.Value;
            double availableHeight = pd.AvailableBlockFlowHeight;
            // For example, an available height of 2700 gives 9 inches.
            double availableInches = availableHeight / 300d;  // 300d is the PPI of RTB

            // Dialog needs to be added to see how big it is - this is the only way to do it with
            // current C1PrintDocument version
            pd.Body.Children.Add(rtDialogue);
            // The table has to be in the body before CalcSize can measure it, and out of it again
            // before RenderBlock places it.
            SizeD dialogSize = rtDialogue.CalcSize(new C1.C1Preview.Unit(width, ps.Width.Units), C1.C1Preview.Unit.Auto);
            pd.Body.Children.Remove(rtDialogue);
                double blockSize =  dialogSize.Height / 300d;
           
                 // if we take up more than a page, then we render before the block flow footer                   
             if(blockSize + 0.5 > availableInches)
            {
                RenderEmpty re = new RenderEmpty();
                re.BreakBefore = BreakEnum.Page;
                pd.RenderBlock(re);
                pd.RenderBlock(rtDialogue);
            }
            else
             pd.RenderBlock(rtDialogue);
            
            formatBlank(pd);
        }

        private void formatTransition(C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, AlignHorzEnum alignHorzEnum)
        {
            formatBlank(pd);
            
            // A trailing colon is added when it is missing, so "CUT TO" becomes "CUT TO:". A null
            // transition throws NullReferenceException.
            if (!transition.EndsWith(":")) transition = transition + ":";
            
        RenderTable transitionRt = new RenderTable();
        transitionRt.Cols[0].Width=leftMargin + "in" ;
        transitionRt.Cells[0,1].Text=transition ;
        pd.RenderBlock(transitionRt);
	
    }

            private void formatSceneHeader(C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, string actstart, int sceneNumber)
        {
            // For example, scene 2 at "INT", "KITCHEN", "DAY" gives "SCENE 2. INT. KITCHEN - DAY".
            string heading = "SCENE " + sceneNumber + ". " + location + ". " + sceneHeader + " - " + TOD;

            RenderTable sceneHeaderRt = new RenderTable(pd);
            sceneHeaderRt.Style.FontUnderline = true;
            sceneHeaderRt.Style.FontBold = true;
            sceneHeaderRt.Cols[0].Width = leftMargin + "in";
            sceneHeaderRt.Cells[0, 1].Text = heading;

            // Every scene after the first starts on a new page.
            if (sceneNumber > 1)
            {
                RenderEmpty re = new RenderEmpty();
                re.BreakBefore = BreakEnum.Page;
                pd.RenderBlock(re);
            }

            formatBlank(pd);


            pd.RenderBlock(sceneHeaderRt);
            formatBlank(pd);

        }

        private void formatStageDirection(C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin)
        {

            //get the text and its formatting
            renderFormattedText rft = new renderFormattedText(sceneDirection, fontName, int.Parse(fontSize), false, false, true, true, false, "none");
            Collection<RenderParagraph> renderedStageDirection = rft.formattedParagraph;

            foreach (RenderParagraph rp in renderedStageDirection)
            {

                // Each paragraph gets its own indented three-column table and is rendered
                // separately.
                RenderTable rtStageDirection = new RenderTable(3, 1);
                rtStageDirection.Cols[0].Width = leftMargin + "in";
                rtStageDirection.Cols[2].Width = "1.0in";  // 1" for the right frame edge
                // A null paragraph ends the method, so later paragraphs and the trailing blank
                // line are not rendered.
                if (rp == null) return;
                rtStageDirection.Cells[0, 1].RenderObject = rp;

                pd.RenderBlock(rtStageDirection);
            }

            formatBlank(pd);


        }
      
        /// <summary>
        /// A single-space text block at the document font serves as one blank line.
        /// </summary>
        private void formatBlank(C1PrintDocument pd)
        {
            RenderText rtBlank = new RenderText(pd);
            rtBlank.Text = " ";
            pd.RenderBlock(rtBlank);
        }

        /// <summary>
        /// Returns the text from the first "&lt;Paragraph" through the end of the last
        /// "&lt;/Paragraph&gt;" (12 characters long), or an empty string. For example,
        /// "&lt;Section&gt;&lt;Paragraph&gt;a&lt;/Paragraph&gt;&lt;/Section&gt;" gives
        /// "&lt;Paragraph&gt;a&lt;/Paragraph&gt;".
        /// </summary>
        private String getParagraphList(String s)
        {
            String temp = "";
            if (s != null && s.Contains("<Paragraph"))
            {
                temp = s.Substring(s.IndexOf("<Paragraph"));
                temp = temp.Substring(0, temp.LastIndexOf("</Paragraph>") + 12);
            }
            return temp;
        }

    }
}
