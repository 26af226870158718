/*
 * Splits a XAML paragraph string into a leading parenthesised stage direction and the dialog that
 * remains. The constructor extracts the Paragraph markup. Only when the tag-free text starts with
 * "(" and both brackets are present does it call extractStageDirection. That method parses the
 * markup into runs, copies the bracketed runs into a new paragraph saved out as XAML, and cuts the
 * first bracketed span from the markup to leave the dialog.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace QuasaNor
{
    class dialogSplitter
    {
        /// <summary>
        /// XAML produced by TextRange.Save, or null when no leading direction was split off.
        /// </summary>
        public string StageDirection { get; set; }
        /// <summary>
        /// The input unchanged when nothing is split; otherwise the Section-wrapped markup with the
        /// first bracketed span removed.
        /// </summary>
        public string dialog { get; set; }

        public dialogSplitter(string s, bool returnUpperCaseSD)
        {
            // I have to create a condition so that it only splits
            // stage direction if the line starts with stage direction
            // (or at least contains the notion in it)
            string sDialogParagraphString = getParagraphList(s);
            // Input without a direction is all dialog.
            this.dialog = s;
            // For "(quietly) Hello" the tag-free text starts with "(", so the direction is
            // extracted. For "Hello (quietly)" the start test fails and the whole input stays as
            // dialog.
            if (sDialogParagraphString.Contains("(") && sDialogParagraphString.Contains(")"))
            {
                // the paragraph text, without its tags, must start with the direction
                if (Regex.Replace(sDialogParagraphString, "<[^>]*>", "").StartsWith("("))
                {
                    extractStageDirection(sDialogParagraphString, returnUpperCaseSD);
                    
                }
                else
                {
                    this.StageDirection = null;
                    this.dialog = s;
                }
            }
        }

        /// <summary>
        /// Walks the parsed runs with two flags: inStageDirection turns on at a run starting with
        /// "(", and finish turns on at the first later run containing ")". Decorations, weight and
        /// style are copied from each source run, and the text is upper-cased when
        /// returnUpperCaseSD is set.
        /// </summary>
        private void extractStageDirection(string s1, bool returnUpperCaseSD)
        {

            bool inStageDirection = false;
            bool finish = false;

            Paragraph sd = new Paragraph();

            // The Section wrapper with the presentation namespace lets XamlReader parse a bare
            // list of Paragraphs, and xml:space keeps the spaces between runs.
            string xaml = @"<Section xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xml:space=""preserve"">" + s1 + "</Section>";

            MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(xaml));

            // Load the XAML template that has the libraries and namespaces loaded
            ParserContext parserContext = new ParserContext();
            parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");

            // Load the supplied xaml, to make up a flow document
            Section section = XamlReader.Load(memStream, parserContext) as Section;
            
            foreach (Block blk in section.Blocks)
            {
                if (blk is Paragraph)
                {
                    Paragraph Para = (Paragraph)blk;
                    foreach (Inline inln in Para.Inlines)
                    {
                        if (inln is Run)
                        {
                            Run rn = (Run)inln;

                            if (inStageDirection == false)
                            {

                                if (rn.Text.StartsWith("("))
                                {
                                    inStageDirection = true;
                                }
                            }
                            // A run that both opens and closes, such as "(quietly) Hello", goes
                            // straight to finish, so the next block skips it and the closing
                            // branch keeps only "(quietly)".
                            if (inStageDirection == true)
                            {
                                if (rn.Text.Contains(")"))
                                {
                                    inStageDirection = false;
                                    finish = true;
                                }
                            }


                            // Runs wholly inside a multi-run direction are copied whole. For
                            // "(very" then " quietly) Hello", "(very" is added here and "
                            // quietly)" is added by the closing branch.
                            if (inStageDirection == true)
                            {
                                Run directionRun = new Run();
                                directionRun.TextDecorations = rn.TextDecorations;
                                directionRun.FontWeight = rn.FontWeight;
                                directionRun.FontStyle = rn.FontStyle;
                                if (returnUpperCaseSD)
                                {
                                    directionRun.Text = rn.Text.ToUpper();
                                } else
                                {
                                    directionRun.Text = rn.Text;
                                }
                                sd.Inlines.Add(directionRun);
                            };
                            // The closing run keeps text only up to and including ")", starting at
                            // "(" if it has one, so text outside the brackets is dropped. Both
                            // flags reset, so a later run starting with "(" can begin another
                            // direction.
                            if (finish == true)
                            {

                                Run closingRun = new Run();
                                closingRun.TextDecorations = rn.TextDecorations;
                                closingRun.FontWeight = rn.FontWeight;
                                closingRun.FontStyle = rn.FontStyle;



                                if (rn.Text.IndexOf("(") > -1)
                                {
                                    closingRun.Text = rn.Text.Substring(rn.Text.IndexOf("("), rn.Text.IndexOf(")") - rn.Text.IndexOf("(") + 1);
                                    if (returnUpperCaseSD)
                                    {
                                        closingRun.Text = closingRun.Text.ToUpper();
                                    }
                                    inStageDirection = false;
                                    finish = false;

                                }
                                else
                                {
                                    closingRun.Text = rn.Text.Substring(0, rn.Text.IndexOf(")") + 1);
                                    inStageDirection = false;
                                    finish = false;
                                }

                                if (returnUpperCaseSD)
                                {
                                    Run upperClosingRun = new Run();
                                    upperClosingRun.TextDecorations = closingRun.TextDecorations;
                                    upperClosingRun.FontWeight = closingRun.FontWeight;
                                    upperClosingRun.FontStyle = closingRun.FontStyle;
                                    upperClosingRun.Text = closingRun.Text.ToUpper();
                                    sd.Inlines.Add(upperClosingRun);
                                }
                                else
                                {
                                    sd.Inlines.Add(closingRun);
                                }
                        
                            };
                        }
                    }
                }
            }


            // convert our stage direction into XAML
            RichTextBox sdText = new RichTextBox();
            // Placing the paragraph in a RichTextBox document gives a TextRange spanning it, which
            // Save writes out as XAML that is read back as UTF-8.
            sdText.Document.Blocks.Add(sd);

            TextRange range = new TextRange(sdText.Document.ContentStart, sdText.Document.ContentEnd);
            using (MemoryStream stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Xaml);
                this.StageDirection = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }


            // now positively YUCK We have to remove the SD from our original dialog
            // the "(" might have spaces and other tags in it .. so we can't just
            // search for it..

            // a shortcut.. No idea why those spaces appear .. but they do.. only the one after
            // the direction's ")" goes
            if (xaml.IndexOf(") ") == xaml.IndexOf(")")) xaml = xaml.Remove(xaml.IndexOf(")") + 1, 1);
            // Removes everything from the first "(" through the first ")" in the wrapped markup,
            // after the line above has dropped a single space following that ")". For
            // "<Run>(quietly) Hello</Run>" this leaves "<Run>Hello</Run>" inside the Section.
            this.dialog = xaml.Remove(xaml.IndexOf("("), xaml.IndexOf(")") - xaml.IndexOf("(") + 1);
        }

        /// <summary>
        /// Returns the text from the first "&lt;Paragraph" through the end of the last
        /// "&lt;/Paragraph&gt;" (12 characters, hence the +12), dropping anything around them. Null
        /// input, or input without "&lt;Paragraph", gives an empty string.
        /// </summary>
        private String getParagraphList(string s)
        {
            string ss = "";

            if (s != null)
            {
                if (s.Contains("<Paragraph"))
                {
                    ss = s.Substring(s.IndexOf("<Paragraph"));

                    ss = ss.Substring(0, ss.LastIndexOf("</Paragraph>") + 12);
                }
            }



            return ss;

        }



    }
}
