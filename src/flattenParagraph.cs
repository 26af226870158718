/*
 * Rebuilds a WPF Paragraph as one or more new Paragraphs collected in ParagraphList. Without
 * stage-direction extraction, each Run found directly in the paragraph or directly inside one of
 * its Spans is copied into a single new paragraph. With extraction, each such Run goes through
 * splitRun. Its ObjectList mixes Run pieces with Paragraph entries that act as break markers:
 * pieces are appended to the current paragraph, and each marker closes that paragraph and starts
 * another.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;

namespace QuasaNor
{ 
    class flattenParagraph
    {
        /// <summary>
        /// Gets or sets the ParagraphList containing the list of Paragraphs that have been extracted from the Paragraph passed to the flatten method
        /// </summary>
        public Collection<Paragraph> ParagraphList { get; set; }

        /// <summary>
        /// Constructor for the flattenParagraph class
        /// </summary>
        public flattenParagraph()
        {
            // The list is created once here and flatten only appends to it, so repeated calls on
            // the same instance accumulate their output.
            ParagraphList = new Collection<Paragraph>();
        }

        /// <summary>
        /// Flattens a paragraph and looks for other paragraphs it may contain.
        /// Paragraphs are passed back through the ParagraphList object
        /// </summary>
        /// <param name="p">FlowDocument may contain Paragraphs which require special formatting decisions, 
        /// such as whether or not to start a new RenderEmpty page in the output.</param>
        public void flatten(Paragraph p, Boolean extractStageDirection, string dialogPageBreaking)
        {
            // Copy-only path: the result is always exactly one paragraph, added even when p holds
            // no Runs.
            if (!extractStageDirection)
            {
                ParagraphCopier paragraphCopier = new ParagraphCopier();
                Paragraph paragraph = paragraphCopier.CopyParagraph(p, true);
                foreach (Inline inline in p.Inlines)
                {
                    // Only Runs one level inside a Span are copied; nested Spans and inline kinds
                    // other than Span and Run are skipped in both paths.
                    if (inline is Span)
                    {
                        Span span = (Span)inline;
                        foreach (Inline t in span.Inlines)
                        {
                            if (t is Run)
                            {
                                RunCopier runCopier = new RunCopier();
                                paragraph.Inlines.Add(runCopier.CopyRun((Run)t));
                            }
                        }
                    }
                    if (inline is Run)
                    {
                        RunCopier runCopier = new RunCopier();
                        paragraph.Inlines.Add(runCopier.CopyRun((Run)inline));
                    }
                }
                ParagraphList.Add(paragraph);
            }
            else
            {
                ParagraphCopier paragraphCopier = new ParagraphCopier();
                Paragraph paragraph = paragraphCopier.CopyParagraph(p, true);

                // Split path: splitRun receives the source paragraph p and dialogPageBreaking
                // along with each Run, and its output decides where the paragraph is cut.
                for (int inlineIndex = 0; inlineIndex < p.Inlines.Count; inlineIndex++)
                {
                    Inline inline = p.Inlines.ElementAt(inlineIndex);
                    if (inline is Span)
                    {
                        Span span = (Span)inline;
                        foreach (Inline t in span.Inlines)
                        {
                            if (t is Run)
                            {
                                splitRun sr = new splitRun();
                                sr.Split((Run)t, p, dialogPageBreaking);
                                // Example: if ObjectList is [Run a, Paragraph, Run b], a goes into
                                // the current paragraph, the marker adds that paragraph to
                                // ParagraphList and replaces it, and b lands in the new one, which
                                // is added after the loop.
                                foreach (Object o in sr.ObjectList)
                                {
                                    if (o is Run)
                                    {
                                        paragraph.Inlines.Add((Run)o);
                                    }
                                    if (o is Paragraph)
                                    {
                                        ParagraphList.Add(paragraph);
                                        // The next paragraph is copied from the one just finished
                                        // rather than from p; the Paragraph object from ObjectList
                                        // is never added itself.
                                        paragraph = paragraphCopier.CopyParagraph(paragraph, true);
                                    }
                                }
                            }
                        }
                    }
                    if (inline is Run)
                    {
                        splitRun sr = new splitRun();
                        sr.Split((Run)inline, p, dialogPageBreaking);
                        foreach (Object o in sr.ObjectList)
                        {
                            if (o is Run)
                            {
                                paragraph.Inlines.Add((Run)o);
                            }
                            if (o is Paragraph)
                            {
                                ParagraphList.Add(paragraph);
                                paragraph = paragraphCopier.CopyParagraph(paragraph, true);
                            }
                        }
                    }
                }
                // Only this trailing paragraph is skipped when empty; markers inside the loop add
                // the current paragraph whatever it holds.
                if (paragraph.Inlines.Count > 0)
                {
                    ParagraphList.Add(paragraph);
                }
            }
        }

    }
}
