/*
 * Breaks a WPF Run of script text around parenthetical asides and appends the resulting pieces to
 * ObjectList in reading order. Text outside parentheses stays as copies of the run, and each aside
 * is set off by copies of the parent paragraph placed before it and, once it closes, after it.
 * Split recurses on pieces it cannot resolve itself. The list is never cleared, so results from
 * every call on one instance accumulate.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;

namespace QuasaNor
{
    class splitRun
    {
        public Collection<object> ObjectList { get; set; }

        public splitRun()
        {
            ObjectList = new Collection<object>();


        }

        /// <summary>
        /// Four cases: a run with both "(" and ")", one with only "(", one with only ")", and one
        /// with neither. For "Hi (softly) there" the list gets Run "Hi ", a paragraph copy, Run
        /// "(softly)", another paragraph copy and Run "there".
        /// </summary>
        public void Split(Run rIn, Paragraph parentParagraph, string dialogPageBreaking)
        {


            if (rIn.Text.Contains("(")) // find (xxxx) part of text
            {
                if (rIn.Text.Contains(")"))
                {
                    string t = rIn.Text;

                    Regex regex = new Regex(@"\(");
                    string[] parenOpen = regex.Split(t);

                    // Regex.Split removes the "(", so it is put back on every piece after the
                    // first; e.g. "Hi (softly) there" gives "Hi " and "(softly) there", and
                    // "(softly) there" gives "" and "(softly) there".
                    for (int i=1; i<parenOpen.Count(); i++)
                    {
                        parenOpen[i] = "(" + parenOpen[i];
                    }
                    

                   
                    foreach (string p in parenOpen)
                    {
                        RunCopier runCopy = new RunCopier();
                        Run Initial = runCopy.CopyRun(rIn);
                        Run Parenthetical  = runCopy.CopyRun(rIn);
                        Run Final  = runCopy.CopyRun(rIn);

                        Initial.Text = p;
                        Parenthetical.Text  = p;
                        Final.Text  = p;
                        // Each piece after the first starts with "(", so Initial comes out empty
                        // here and the substring from 0 through ")" is the aside itself; Final is
                        // the rest with leading spaces removed.
                        if (p.Contains("(") && (p.Contains(")")))
                        {
                            Initial.Text = p.Substring(0, p.IndexOf("("));

                            Parenthetical.Text = p.Substring(p.IndexOf("("));
                            Parenthetical.Text = p.Substring(0, p.IndexOf(")") + 1);

                            Final.Text = p.Substring(p.IndexOf(")") + 1);
                             Final.Text = Final.Text.TrimStart();

                        }
                        else
                        {
                         // A piece with no complete aside is split as a run of its own: it may
                         // close an aside of an earlier run, or open one that a later run closes.
                         Split(Initial, parentParagraph, dialogPageBreaking);
                         continue ;
                        }

                       
                        if (Initial.Text.Length > 0)
                        {
                            ObjectList.Add(Initial);
                        }


                        ParagraphCopier paragraphCopy = new ParagraphCopier();

                        // The aside is bracketed by two copies of the parent paragraph; empty text
                        // before or after it is not added.
                        ObjectList.Add(paragraphCopy.CopyParagraph(parentParagraph, true));


                        ObjectList.Add(Parenthetical);

                        ObjectList.Add(paragraphCopy.CopyParagraph(parentParagraph, true));

                        if (Final.Text.Length > 0)
                        {
                            ObjectList.Add(Final);
                        }


                    }

                }
     
                else
                {
                    // An aside opened but not closed in this run: text before "(" is added if
                    // non-empty, then one paragraph copy, then the rest of the run from "(" on.
                    // The copy after the aside is added when a run holding only ")" is split.
                    RunCopier runCopy = new RunCopier();
                    Run Initial = runCopy.CopyRun(rIn);
                    Run Parenthetical  = runCopy.CopyRun(rIn);
                    Initial.Text = Initial.Text.Substring(0, Initial.Text.IndexOf("("));

                    Parenthetical.Text = Parenthetical.Text.Substring(Parenthetical.Text.IndexOf("("));
                    if (Initial.Text.Length > 0)
                    {
                        ObjectList.Add(Initial);
                    }

                    ParagraphCopier paragraphCopy = new ParagraphCopier();

                    ObjectList.Add(paragraphCopy.CopyParagraph(parentParagraph, true));

                    ObjectList.Add(Parenthetical);



                }



            }
            else
            {
                // The end of an aside begun in an earlier run: text through ")" is always added,
                // then a paragraph copy, then the remainder with leading spaces trimmed if
                // anything is left; e.g. "aside) then" gives "aside)", a copy and "then".
                if (rIn.Text.Contains(")") && (!rIn.Text.Contains("(")))
                {
                    RunCopier runCopy = new RunCopier();
                    Run Initial = runCopy.CopyRun(rIn);
                    Run Parenthetical = runCopy.CopyRun(rIn);
                    Initial.Text = Initial.Text.Substring(0, Initial.Text.IndexOf(")")+1);

                    Parenthetical.Text = Parenthetical.Text.Substring(Parenthetical.Text.IndexOf(")")+1);
                    Parenthetical.Text = Parenthetical.Text.TrimStart();


                    ObjectList.Add(Initial);

                    ParagraphCopier paragraphCopy = new ParagraphCopier();

                    ObjectList.Add(paragraphCopy.CopyParagraph(parentParagraph, true));

                    if (Parenthetical.Text.Length > 0)
                    {
                        ObjectList.Add(Parenthetical);
                    }

                }
                else
                {if (!rIn.Text.Contains("(") && !rIn.Text.Contains(")"))
                {
                    // A run with no parentheses is added as an unchanged copy.
                    RunCopier runCopy = new RunCopier();
                    Run Initial = runCopy.CopyRun(rIn);
                    ObjectList.Add(Initial);

                }
                }
              

            }
        }
    }

}
