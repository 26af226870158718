/*
 * Lays out the current script as a UK stage play into the caller's C1PrintDocument. The
 * constructor sets up the page, then walks App.CurrentScript in order, keeping act and scene
 * counters and the last speaker. It hands each part to a private format method by its Type and
 * skips unknown types. Scene headings print as "ACT" with a Roman numeral and "SCENE" with a
 * number, each on a new page except Act I Scene 1. Dialog becomes one table per paragraph, each
 * measured against the space left on the page before it is placed. An optional centred CURTAIN
 * closes the script.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using C1.C1Report;
using C1.C1Preview;
using System.Windows;

namespace QuasaNor
{
    class formatUKStage
    {

        /// <summary>
        /// Setup follows the taped-drama format but with the "ukstage" settings: margins, font,
        /// StartDoc, header and footer, an optional title sheet, and a zero-height block that
        /// restarts page numbers at 1.
        /// </summary>
        public formatUKStage(PrintDocumentViewer dv, C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
        {
            string scriptType = "ukstage";
            // pd is the caller's document itself, so everything rendered here lands in pdIn.
            C1PrintDocument pd = pdIn;
            formatManager formatManager = new formatManager(scriptType);
            Dictionary<string, string> formatSettings = formatManager.formatSettings;
            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";
            pd.Style.FontName = formatSettings["fontName"];
            pd.Style.FontSize = int.Parse(formatSettings["fontSize"]);
            pd.AllowNonReflowableDocs = true;
            pd.StartDoc();         
            HeaderFooter headerFooter = new HeaderFooter();         
            pd.PageLayout.PageHeader = headerFooter.GenerateHeader(pageNumbers, ph);
            pd.PageLayout.PageFooter = headerFooter.GenerateFooter(pageNumbers);         
            

            //render the titlesheet if this option was selected
            if(addTitleSheet == true)
            {
                TitleSheet ts = new TitleSheet();
                ts.generateTitleSheet(pd, scriptType);
            }
            RenderEmpty re = new RenderEmpty(pd);
            re.PageNumberingChange = new PageNumberingChange(PageNumberingChangeModeEnum.SetStartNumber, 1);         
            re.Height = "0in";
           

            pd.RenderBlock(re);
            ObservableCollection<ScenePart> allParts = App.CurrentScript;
            // lastCharacter holds the previous dialog's speaker; scene headers and transitions
            // clear it so the next speech shows its name again.
            string lastCharacter = string.Empty;
            int actNum = 1;
            int sceneNum = 1;
            bool firstAct = true;
            bool firstScene = true;
            foreach (ScenePart p in allParts)
            {
                
                switch(p.Type)
                {
                    // The first heading keeps scene 1; each later heading adds one.
                    case "Scene Header":
                        if(firstScene)
                        {
                            firstScene = false;
                        }
                        else
                        {
                            sceneNum++;
                        }
                        // ActStart is compared case-insensitively. The first "start of act" keeps
                        // act I; each later one adds an act and resets the scene to 1. Trace:
                        // headings A (start of act), B, C (start of act), D give I/1, I/2, II/1,
                        // II/2, since C first raises the scene to 3 and then resets it. Any other
                        // non-null value also clears firstAct, so a later "start of act" then
                        // advances the act; a null ActStart changes nothing.
                        if(p.ActStart != null)
                        {
                            if(p.ActStart.ToLower() == "start of act")
                            {
                                if(firstAct)
                                {
                                    firstAct = false;
                                }
                                else
                                {
                                    actNum++;
                                    sceneNum = 1;
                                    firstAct = false;
                                }
                            }
                            else
                            {
                                firstAct = false;
                            }
                        }
                        formatSceneHeader(pd, actNum, sceneNum, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["actNumberLeftMargin"], formatSettings["sceneNumberLeftMargin"]);
                        lastCharacter = string.Empty;
                        continue;
                    case "Stage Direction":
                        string stageDirection = p.SceneDirection;
                        if(stageDirection == null)
                        {
                            continue;
                        }
                        
                        formatStageDirection(pd, stageDirection, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["stageDirectionLeftMargin"]);

                        continue;
                    case "Dialog":
                        // lastCharacter is passed before it is updated, so the method compares the
                        // new speaker with the previous one.
                        formatDialogue(pd, p.CharacterName, p.Dialog, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["characterNameLeftMargin"], formatSettings["parentheticalLeftMargin"], formatSettings["dialogLeftMargin"], formatSettings["dialogPageBreaking"], lastCharacter);
                        lastCharacter = p.CharacterName;
                        continue;
                    case "Transition":
                        // The transitionRightMargin setting is used as the width of the empty
                        // first column.
                        formatTransition(pd, p.Transition, formatSettings["fontName"], formatSettings["fontSize"], formatSettings["transitionRightMargin"], C1.C1Preview.AlignHorzEnum.Left);
                        lastCharacter = string.Empty;
                        continue;
                    default:
                        continue;
                }
            }
            // With the end marker, two blank lines are followed by an underlined, centred
            // "CURTAIN".
            if(addEndMarker == true)
            {
                formatBlank(pd);
                formatBlank(pd);
                RenderText endCaption = new RenderText(pd);
                endCaption.Style.FontName = formatSettings["fontName"];
                endCaption.Style.FontSize = int.Parse(formatSettings["fontSize"]);
                endCaption.Style.FontUnderline = true;
                endCaption.Text = "CURTAIN";
                endCaption.Style.TextAlignHorz = AlignHorzEnum.Center;
                pd.RenderBlock(endCaption);
            }
        }

        /// <summary>
        /// Renders each paragraph as its own table: an empty column characterNameLeftMargin inches
        /// wide, a column dialogLeftMargin inches wide for the name, and the paragraph in column 2.
        /// Each table is measured first and moved to a new page if it would not fit, so a long
        /// speech can break between paragraphs.
        /// </summary>
        private void formatDialogue(C1PrintDocument pd, string characterName, string dialog, string fontName, string fontSize, string characterNameLeftMargin, string parentheticalLeftMargin, string dialogLeftMargin, string dialogPageBreaking, string lastCharacter)
        {
       
            renderFormattedText rft = new renderFormattedText(dialog, fontName, int.Parse(fontSize), false, false, false, true, false, dialogPageBreaking);
            System.Collections.ObjectModel.Collection<RenderParagraph> paragraphs = rft.formattedParagraph;
            

           System.Collections.ObjectModel.Collection<dialogPart> dialogParts = new System.Collections.ObjectModel.Collection<dialogPart>();           
           dialogPart part = new dialogPart();

            foreach (RenderParagraph paragraph in paragraphs)
            {
                RenderTable rt = new RenderTable(3, 3);
                rt.Cols[0].Width = characterNameLeftMargin + "in";
                rt.Cols[1].Width = dialogLeftMargin + "in";
                rt.ColumnSizingMode = TableSizingModeEnum.Auto;

                rt.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;
 
                // The name is shown only on the first paragraph, and only when the speaker differs
                // from the previous dialog; two speeches in a row by the same character show the
                // name once.
                if(paragraphs.IndexOf(paragraph) == 0 && characterName != lastCharacter)
                {
                    rt.Cells[0, 1].Text = characterName + ":";
                }
                rt.Cells[0, 2].RenderObject = paragraph;

                
                // The current page number, used below as pageNo - 1 to pick that page from Pages.
                int pageNo = pd.CurrentPage.PageNo;
                C1PageSettings ps = pd.PageLayout.PageSettings;
                
                double pageWidth = ps.Width.Value - ps.LeftMargin.Value - ps.RightMargin.Value;
                double availableHeight = pd.AvailableBlockFlowHeight;
                // The available and needed heights are scaled by the same divisor of 300 before
                // the comparison.
                double availableInches = availableHeight / 300;
                // The table is added to the body only so CalcSize can measure it with the document
                // styles. It is removed again before RenderBlock places it.
                pd.Body.Children.Add(rt);
                SizeD neededSize = rt.CalcSize(new Unit(pageWidth, ps.Width.Units), Unit.Auto);
                pd.Body.Children.Remove(rt);
                double neededHeight = neededSize.Height;
                double neededInches = neededHeight / 300;
                // With the 0.5 slack, a paragraph needing 1.2 against 1.6 available (1.7 > 1.6)
                // moves to the next page.
                if((neededInches + .5) > availableInches)
                {
                    // A moved paragraph always carries the speaker's name, even when the name was
                    // suppressed above.
                    rt.Cells[0, 1].Text = characterName + ":";
                    // Looks at the last child of the body reached through the current page. When
                    // it is a table, the moved table gets "(MORE)" in row 1 and the name followed
                    // by "(CONT'D)" in row 0.
                    RenderObject ro = pd.Pages[pageNo - 1].Document.Body.Children[pd.Pages[pageNo - 1].Document.Body.Children.Count - 1];
                    if(ro is RenderTable)
                    {
                        RenderTable lastTable = (RenderTable)ro;
                        RenderObject moreRow = lastTable.Cells[3, 0].RenderObject;
                        if(ro is RenderTable)
                        {
                            RenderTable moreTable = (RenderTable)moreRow;
                            rt.Cells[1, 1].Text = "(MORE)";
                            rt.Cells[0, 1].Text = characterName + ": (CONT'D)";

                        }
                     }
                    // A page break and a blank line are placed ahead of the moved block.
                    RenderEmpty renderEmpty = new RenderEmpty();
                    // BreakAfter puts the page break after this empty block, so the blank line and
                    // table that follow open the new page.
                    renderEmpty.BreakAfter = C1.C1Preview.BreakEnum.Page;
                    pd.RenderBlock(renderEmpty);
                    formatBlank(pd);
                    pd.RenderBlock(rt);
                }
                else
                {
                    pd.RenderBlock(rt);
                }
            }
            // One blank line follows the whole speech, not each paragraph.
            formatBlank(pd);
        }

        /// <summary>
        /// A blank line precedes the transition. The transition sits in column 1, behind an empty
        /// column leftMargin inches wide, aligned by alignHorzEnum.
        /// </summary>
        private void formatTransition(C1PrintDocument pd, string transition, string fontName, string fontSize, string leftMargin, C1.C1Preview.AlignHorzEnum alignHorzEnum)
        {
            formatBlank(pd);           
            RenderTable rt = new RenderTable();
            rt.Cols[0].Width = leftMargin + "in";
            rt.Cols[1].Style.TextAlignHorz = alignHorzEnum;

                rt.Cells[0, 1].Text = transition;
                pd.RenderBlock(rt);
         }

        /// <summary>
        /// Renders "ACT" plus the Roman act number and "SCENE" plus the scene number in adjacent
        /// columns; act 2 scene 3 gives "ACT II" and "SCENE 3". Column widths come from the two
        /// margin settings.
        /// </summary>
        private void formatSceneHeader(C1PrintDocument pd, int actNum, int sceneNum, string fontName, string fontSize, string actNumberLeftMargin, string sceneNumberLeftMargin)
        {

            RenderTable rt = new RenderTable();
            rt.Cols[0].Width = actNumberLeftMargin + "in";
            rt.Cols[1].Width = sceneNumberLeftMargin + "in";

            rt.Cells[0, 1].Text = "ACT " + RomanNumeral(actNum);
            rt.Cells[0, 2].Text = "SCENE " + sceneNum;
            // Only Act I Scene 1 stays on the current page; every other heading starts a new one.
            if(actNum != 1 || sceneNum != 1)
            {
                RenderEmpty renderEmpty = new RenderEmpty();
                renderEmpty.BreakBefore = C1.C1Preview.BreakEnum.Page;
                pd.RenderBlock(renderEmpty);
            }   
            pd.RenderBlock(rt);
            formatBlank(pd);
        } 

        /// <summary>
        /// Maps 1 to 20 to Roman numerals by lookup; any other value, including 0, negatives or 21,
        /// returns "X".
        /// </summary>
        private string RomanNumeral(int actNum)
        {
            string returnNumeral = string.Empty;
            switch(actNum)
            {
                case 1:
                    returnNumeral = "I";
                    break;
                case 2:
                    returnNumeral = "II";
                    break;
                case 3:
                    returnNumeral = "III";
                    break;
                case 4:
                    returnNumeral = "IV";
                    break;
                case 5:
                    returnNumeral = "V";
                    break;
                case 6:
                    returnNumeral = "VI";
                    break;
                case 7:
                    returnNumeral = "VII";
                    break;
                case 8:
                    returnNumeral = "VIII";
                    break;
                case 9:
                    returnNumeral = "IX";
                    break;
                case 10:
                    returnNumeral = "X";
                    break;
                case 11:
                    returnNumeral = "XI";
                    break;
                case 12:
                    returnNumeral = "XII";
                    break;
                case 13:
                    returnNumeral = "XIII";
                    break;
                case 14:
                    returnNumeral = "XIV";
                    break;
                case 15:
                    returnNumeral = "XV";
                    break;
                case 16:
                    returnNumeral = "XVI";
                    break;
                case 17:
                    returnNumeral = "XVII";
                    break;
                case 18:
                    returnNumeral = "XVIII";
                    break;
                case 19:
                    returnNumeral = "XIX";
                    break;
                case 20:
                    returnNumeral = "XX";
                    break;
                default:
                    return "X";
            }
            return returnNumeral;
        }

        /// <summary>
        /// Each paragraph of the direction goes into its own table indented by leftMargin inches
        /// and is rendered in order, and one blank line follows.
        /// </summary>
        private void formatStageDirection(C1PrintDocument pd, string sceneDirection, string fontName, string fontSize, string leftMargin)
        {
            // This call differs from the taped-drama stage-direction call only in its seventh
            // argument.
            renderFormattedText rft = new renderFormattedText(sceneDirection, fontName, int.Parse(fontSize), false, false, true, false, false, "none");
            System.Collections.ObjectModel.Collection<RenderParagraph> paragraphs = rft.formattedParagraph;
            RenderTable rt;

            foreach(RenderParagraph paragraph in paragraphs)
            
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
        /// Renders one space as a blank line for spacing.
        /// </summary>
        private void formatBlank(C1PrintDocument pd)
        {
            RenderText rt = new RenderText(pd);
            rt.Text = " ";
            pd.RenderBlock(rt);
        }
    }
}
