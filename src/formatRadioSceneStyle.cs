/*
 * Lays out the current script as a radio-scene print document through the C1 preview API, all
 * within the constructor. It loads the "radioscene" format settings and sets page margins, font,
 * header and footer, and optionally a title sheet. It then walks App.CurrentScript and hands each
 * part to a formatter chosen by its Type. Each formatter appends blocks to the document in order
 * with RenderBlock, using tables whose first column is an empty indent and formatBlank for
 * spacing. lastCharacter carries the previous speaker between parts so that repeated speakers are
 * marked (CONT'D), and currentScene numbers the headings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.C1Preview;
using System.Windows.Documents;
using C1.WPF.Preview;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;



namespace QuasaNor
{
    class formatRadioSceneStyle
    {

      
        public formatRadioSceneStyle(PrintDocumentViewer dv, C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
        {


            string type = "radioscene";
            
            

            C1PrintDocument pd = pdIn;

            formatManager myFormatManager = new formatManager(type);

            // Every key read below (fontName, fontSize, the margins, dialogPageBreaking,
            // endMarker) must be present, and fontSize must parse as an integer, or the indexer or
            // int.Parse throws.
            Dictionary<string, string> myFormats = myFormatManager.formatSettings ;

            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";
          

            pd.Style.FontName = myFormats["fontName"];
           pd.Style.FontSize = int.Parse(myFormats["fontSize"]);

            pd.AllowNonReflowableDocs = true;

            pd.StartDoc();

            HeaderFooter hf = new HeaderFooter();

            pd.PageLayout.PageHeader = hf.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = hf.GenerateFooter(pageNumbers);





            if (addTitleSheet == true)
            {

                TitleSheet ts = new TitleSheet();
                ts.generateTitleSheet(pd, type);



            }
            // A zero-height empty block adds a page numbering change (mode None, value 1) to the
            // flow after the optional title sheet without taking any space.
            RenderEmpty reTitle = new RenderEmpty(pd);

            reTitle.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.None, 1);
            reTitle.Height = "0in";

            pd.RenderBlock(reTitle);



            ObservableCollection<ScenePart> ScriptParts = App.CurrentScript;

           string lastCharacter = string.Empty;

            // Incremented on each scene header before formatting, so the first heading reads
            // "SCENE 1.".
            int currentScene =0;
        
            foreach (ScenePart sp in ScriptParts )
            {
                switch (sp.Type)
                {
                    case "Scene Header":
                        currentScene++;
                        formatSceneHeader(pd, sp.Location, sp.SceneHeader, sp.TOD, myFormats["fontName"], myFormats["fontSize"], myFormats["sceneHeaderLeftMargin"],sp.ActStart, currentScene  );
                        // Scene headers and transitions reset the last speaker, while stage
                        // directions leave it alone, so a character speaking again after only a
                        // stage direction is still labelled (CONT'D).
                        lastCharacter = string.Empty;
                        break;
                    case "Stage Direction":
                        string StageDirection = sp.SceneDirection;
                        // A stage direction with null text is skipped; continue moves on to the
                        // next script part.
                        if (StageDirection == null) continue;
                        formatStageDirection(pd, StageDirection, myFormats["fontName"], myFormats["fontSize"], myFormats["stageDirectionLeftMargin"]);

                        break;
                    case "Dialog":
                        formatDialogue(pd, sp.CharacterName, sp.Dialog, myFormats["fontName"], myFormats["fontSize"], myFormats["characterNameLeftMargin"], myFormats["dialogLeftMargin"], myFormats["dialogPageBreaking"], lastCharacter);
                        lastCharacter = sp.CharacterName;


                      
                        break;
                    case "Transition":
                        formatTransition(pd, sp.Transition, myFormats["fontName"], myFormats["fontSize"], myFormats["transitionLeftMargin"], AlignHorzEnum.Left);
                        lastCharacter = string.Empty;


                        break;
                    default:
                        break;

                }
               

            }

            // The end marker comes after two blank lines, centred and underlined in the document
            // font.
            if (addEndMarker == true)
            {
                formatBlank(pd);
                formatBlank(pd);
                RenderText rt = new RenderText(pd);

                rt.Style.FontName = myFormats["fontName"];
                rt.Style.FontSize = int.Parse(myFormats["fontSize"]);
                rt.Style.FontUnderline = true;
                rt.Text = myFormats["endMarker"];
                rt.Style.TextAlignHorz = AlignHorzEnum.Center;
                pd.RenderBlock(rt);
            }


          
        }



        /// <summary>
        /// Renders each paragraph of the formatted dialogue as a one-row table. Column 0 is an
        /// empty indent of characterNameLeftMargin inches, column 1 is dialogLeftMargin inches wide
        /// and holds the name, and column 2 holds the text, so with 1 and 1.5 the text starts 2.5
        /// inches in. A null paragraph ends the method at once and skips the closing blank line.
        /// </summary>
        private void formatDialogue(C1.C1Preview.C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin,
                                    string dialogLeftMargin, string dialogPageBreaking, string lastCharacter)
        {
            
                     
                renderFormattedText rfText = new renderFormattedText(dialog, fontName, int.Parse(fontSize), false, false, false, false, false, dialogPageBreaking);
                

                Collection<RenderParagraph> fp = rfText.formattedParagraph;


                foreach (RenderParagraph p in fp)
                {
                    if (p == null) return;

                    RenderTable rt = new RenderTable(1, 3);

                    rt.Cols[0].Width = characterNameLeftMargin + "in";
                    rt.Cols[1].Width = dialogLeftMargin + "in";
                    



                    // Only the first paragraph gets the speaker label and 150 line spacing; later
                    // paragraphs leave the name cell empty. A name equal to the previous speaker's
                    // is labelled (CONT'D).
                    if (fp.IndexOf(p) == 0)
                    {
                        p.Style.LineSpacing = 150f;
                        if (characterName == lastCharacter)
                        {


                            rt.Cells[0, 1].Text = characterName + ": (CONT'D)";
                            lastCharacter = string.Empty;
                        }
                        else
                        {
                            rt.Cells[0, 1].Text = characterName + ":";
                        }
                    }

                            rt.Cells[0, 2].RenderObject = p;

                            // Kept so that, if a break is needed, the last block of the page in
                            // progress can be looked up.
                            int beforeRenderPage = pd.CurrentPage.PageNo;
                            
                            C1PageSettings ps= pd.PageLayout.PageSettings;
                            double pageWidth =  ps.Width.Value ;
                            double bodyWidth = pageWidth - ps.LeftMargin.Value - ps.RightMargin.Value;
                            double bodyHeight = pd.AvailableBlockFlowHeight;
                            double availableInches = bodyHeight/ 300;
                              // Added to the body so CalcSize can measure it at the body width
                              // between margins, then taken out so RenderBlock places it once.
                              pd.Body.Children.Add(rt);
                              SizeD size = rt.CalcSize(new Unit(bodyWidth, ps.Width.Units), Unit.Auto);
                              pd.Body.Children.Remove(rt);
                            double addedObjectHeight= size.Height/ 300;

                            // Both heights are divided by the same 300, and the table must fit
                            // with 0.5 to spare; e.g. 900 free and a 600 table give 2 + 0.5 <= 3,
                            // so it renders in place, while an 800 table gives 3.17 > 3 and forces
                            // a new page.
                            if (addedObjectHeight + .5 > availableInches)
                            {
                                // On a break the label starts as the plain name and becomes
                                // (CONT'D) when the last block in the body reached through the
                                // page in progress is a table.
                                rt.Cells[0, 1].Text = characterName + ":";
                                RenderObject lastBlock = pd.Pages[beforeRenderPage - 1].Document.Body.Children[pd.Pages[beforeRenderPage - 1].Document.Body.Children.Count - 1];
                                if (lastBlock is RenderTable)
                                {
                                    RenderTable lastTable = (RenderTable)lastBlock;
                                    RenderObject moreRow = lastTable.Cells[3, 0].RenderObject;
                                    if (lastBlock is RenderTable)
                                    {
                                        RenderTable moreTable = (RenderTable)moreRow;
                                        rt.Cells[0, 1].Text = characterName + ": (CONT'D)";
                                    }
                                }
                                // An empty block with a page break after it starts a new page, and
                                // a blank line then comes before the moved table.
                                RenderEmpty re = new RenderEmpty();
                                re.BreakAfter = BreakEnum.Page;
                                pd.RenderBlock(re);

                                formatBlank(pd);

                                pd.RenderBlock(rt);
                            }

                            else
                            {

                                pd.RenderBlock(rt);
                            }


                        }
               

                // One blank line follows the whole speech.
                formatBlank(pd);

        }

        /// <summary>
        /// Starts with a blank line and appends a colon when missing, e.g. "CUT TO" prints "CUT
        /// TO:"; transition must not be null, and leftMargin is in inches.
        /// </summary>
        private void formatTransition(C1.C1Preview.C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, C1.C1Preview.AlignHorzEnum alignHorzEnum)
        {
                   
            
            
            formatBlank(pd);



            if (!transition.EndsWith(":"))
            {
                transition += ":";
            }

            // Column 0 stays empty and only sets the indent; the text goes in column 1, so it
            // starts leftMargin inches in.
            RenderTable rt = new RenderTable();

            rt.Cols[0].Width = leftMargin + "in";

            rt.Cells[0, 1].Text = transition;


            pd.RenderBlock(rt);

           

        }

        /// <summary>
        /// Writes an underlined, non-bold "SCENE n." heading indented by leftMargin inches, with
        /// two blank lines before it and one after.
        /// </summary>
        private void formatSceneHeader(C1.C1Preview.C1PrintDocument pd, string location, string sceneHeader, string TOD, string fontName, string fontSize, string leftMargin, string actstart, int sceneNumber)
        {
            string sceneTitle = "SCENE " + sceneNumber + ".";
            



            RenderTable rt = new RenderTable(pd);

            rt.Style.FontName =fontName;
            rt.Style.FontSize = int.Parse(fontSize); 
            rt.Style.FontUnderline = true;
            rt.Style.FontBold = false;


            rt.Cols[0].Width = leftMargin + "in";

            rt.Cells[0, 1].Text = sceneTitle;
            double availableHeight = pd.AvailableBlockFlowHeight;
            double availableInches = availableHeight / 300;

           // When 1.5 or less remains after dividing the free height by 300, a page break comes
           // first so the heading is not left near the page foot; e.g. 400 free gives 1.33 and
           // breaks. The check runs before the blank lines and heading are added.
           if (availableInches <= 1.5)
           {
               RenderEmpty reBreak = new RenderEmpty();
               reBreak.BreakBefore = BreakEnum.Page;
               pd.RenderBlock(reBreak);
           }
         
            formatBlank(pd);
            formatBlank(pd);

            pd.RenderBlock(rt);

            formatBlank(pd);

            
        }

    
        /// <summary>
        /// Renders each paragraph of the formatted stage direction in its own table, whose column 0
        /// is an empty indent of stageDirectionLeftMargin inches and whose cell [0,1] holds the
        /// text, then adds one blank line. A null paragraph returns at once, so no blank line
        /// follows.
        /// </summary>
        private void formatStageDirection(C1.C1Preview.C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string stageDirectionLeftMargin)
        {

                     renderFormattedText rfText = new renderFormattedText(sceneDirection, fontName, int.Parse(fontSize),true,false,true,true,false, "none");
                

                Collection<RenderParagraph> fp = rfText.formattedParagraph;

               


                foreach (RenderParagraph p in fp)
                {
                   RenderTable rt = new RenderTable(3, 1);

                    rt.Cols[0].Width = stageDirectionLeftMargin+ "in";

                    if (p == null) return;
                     
                    rt.Cells[0, 1].RenderObject = p;
                    pd.RenderBlock(rt);

                  

                }

                formatBlank(pd);
            
        }


        /// <summary>
        /// Adds a line holding one space; the formatters use it as a blank line for vertical
        /// spacing.
        /// </summary>
        private void formatBlank(C1.C1Preview.C1PrintDocument pd)
        {
            RenderText blank = new C1.C1Preview.RenderText(pd);

            blank.Text = " ";

            pd.RenderBlock(blank);
            

        }

        /// <summary>
        /// Returns the text from the first "&lt;Paragraph" through the end of the last
        /// "&lt;/Paragraph&gt;" (12 characters), or an empty string for null or tagless input; e.g.
        /// "x&lt;Paragraph&gt;a&lt;/Paragraph&gt;y" gives "&lt;Paragraph&gt;a&lt;/Paragraph&gt;".
        /// </summary>
        private string getParagraphList(string s)
        {
            string retval = "";
            
            if (s != null && s.Contains("<Paragraph"))
            {
                retval = s.Substring(s.IndexOf("<Paragraph"));
                retval = retval.Substring(0, (retval.LastIndexOf("</Paragraph>") + 12));
            }
            return retval;
        }

        
        }
        

    
}
