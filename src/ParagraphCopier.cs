/*
 * Builds a new Paragraph that carries over the source's font weight, style and decorations, and
 * optionally copies of its text runs flattened to one level.
 */
using System;
using System.Windows.Documents;



namespace QuasaNor
{
    class ParagraphCopier
    {
        public Paragraph CopyParagraph(Paragraph p,bool clearInlines)
        {
                Paragraph tempP = new Paragraph();
    
                tempP.FontWeight = p.FontWeight;
                tempP.FontStyle = p.FontStyle;
                tempP.TextDecorations = p.TextDecorations;
                // With clearInlines the copy keeps only the paragraph formatting and has no
                // content.
                if (clearInlines) { return tempP; }

                foreach (Inline i in p.Inlines)
                {
                    // Runs nested in a Span, such as Bold, are added straight to the new paragraph
                    // without the Span; any other inline kind, at either level, is dropped.
                    if (i is Span)
                    {
                        Span tempS = (Span)i;
                        RunCopier rc = new RunCopier();
                        foreach (Inline iS in tempS.Inlines)
                        {
                            Run tempR = iS as Run;
                            if (tempR == null) { continue; }
                            tempP.Inlines.Add(rc.CopyRun(tempR));
                        }
                    }
                    if (i is Run)
                    {
                        RunCopier rc = new RunCopier();
                        Run tempR = (Run)i;
                        tempP.Inlines.Add(rc.CopyRun(tempR));
                    }
                 }
           return tempP;

             }

           

        }

    }
