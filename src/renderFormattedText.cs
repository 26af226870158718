/*
 * Turns XAML paragraph markup into C1 RenderParagraphs for printing. The constructor wraps the
 * extracted Paragraph markup in a Section, parses it, and passes each paragraph through
 * flattenParagraph, which may yield several paragraphs. It converts each result with
 * formatParagraph, which maps a run's italic, bold and underline state onto a System.Drawing font
 * of the given name and size. The forced flags add their styling on top of what the runs carry.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Documents;
using System.IO;
using System.Windows.Markup;
using System.Windows.Controls;
using C1.C1Preview;
using System.Windows.Media;

namespace QuasaNor
{
    class renderFormattedText
    {
        
        /// <summary>
        /// Set once by the constructor; holds one entry per paragraph produced by flattenParagraph,
        /// in document order.
        /// </summary>
        public Collection<RenderParagraph> formattedParagraph { get; set; }

        public renderFormattedText(string sceneDirection, string fontName, float fontSize, 
            bool forceUnderline, bool forceBold, bool forceUpper, bool forceStageDirectionToUpper, bool extractStageDirection,
            string dialogPageBreaking)
        {

            // When sceneDirection is null or holds no Paragraph markup, the Section is empty and
            // no paragraphs result.
            string xaml = @"<Section xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xml:space=""preserve"">" + getParagraphList(sceneDirection) + "</Section>";


            MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(xaml));

            // Load the XAML template that has the libraries and namespaces loaded
            ParserContext parserContext = new ParserContext();
            parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");

            // Load the supplied xaml, to make up a flow document
            Section section = XamlReader.Load(memStream, parserContext) as Section;


            // Content of a section are blocks , and a block can be paragraph / table etc. 
            // I have to go inside each type and make a structure with all needed properties (render paragraph in our case)

            // convert all section blocks into render blocks. 


            Collection<RenderParagraph> renderParaCollection = new Collection<RenderParagraph>();
            foreach (Block blk in section.Blocks)
            {
                if (blk is Paragraph)
                {
                    flattenParagraph fp = new flattenParagraph();
                    // extractStageDirection and dialogPageBreaking are only forwarded here; the
                    // output is read from ParagraphList after flatten returns.
                    fp.flatten((Paragraph)blk, extractStageDirection, dialogPageBreaking);

                    Collection<Paragraph> pg =  fp.ParagraphList;
                    foreach (System.Windows.Documents.Paragraph Para in pg)
                    {


                        renderParaCollection.Add(formatParagraph(Para, fontName,
                            fontSize, forceUnderline, forceBold, forceUpper));
                    }
                }
            }


            this.formattedParagraph = renderParaCollection;

        }

        /// <summary>
        /// Converts only Runs and the Runs placed directly inside a Span; nested Spans, line breaks
        /// and other inline kinds add nothing to the paragraph.
        /// </summary>
        private RenderParagraph formatParagraph(Paragraph Para, string fontName,
            float fontSize, bool forceUnderline, bool forceBold, bool forceUpper)
        {
            RenderParagraph renPara = new RenderParagraph();
            foreach (System.Windows.Documents.Inline inline in Para.Inlines)
            {
                if (inline is System.Windows.Documents.Run)
                {
                    System.Windows.Documents.Run run = (System.Windows.Documents.Run)inline;

                    // Styles combine as flags, so an italic, bold run under forceUnderline yields
                    // Italic | Bold | Underline. The checks compare ToString text, so only a
                    // weight that prints exactly "Bold" counts; "ExtraBold" stays unbolded unless
                    // forceBold is set.
                    System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

                    if (run.FontStyle.ToString() == "Italic")
                    {
                        fontStyle |= System.Drawing.FontStyle.Italic;
                    }
                    if (run.FontWeight.ToString() == "Bold" || forceBold)
                    {
                        fontStyle |= System.Drawing.FontStyle.Bold;
                    }
                    // Any text decoration counts as underline, so strikethrough text is also
                    // printed underlined.
                    if (run.TextDecorations.Count > 0 || forceUnderline)
                    {
                        fontStyle |= System.Drawing.FontStyle.Underline;
                    }

                    // A new font is created for each run, and fontSize is in points, the default
                    // unit of this Font constructor.
                    System.Drawing.Font fnt = new System.Drawing.Font(fontName, fontSize, fontStyle);
                    string rawStr = string.Empty;
                    // forceUpper upper-cases the run's text with the current culture's rules, as
                    // parameterless ToUpper does.
                    if (forceUpper){
                        rawStr = run.Text.ToUpper();}
                    else {rawStr=run.Text; }
                    renPara.Content.AddText(rawStr, fnt);
                }
                if (inline is System.Windows.Documents.Span)
                {
                    System.Windows.Documents.Span span = (System.Windows.Documents.Span)inline;
                    foreach (System.Windows.Documents.Inline spanInline in span.Inlines)
                    {
                        if (spanInline is System.Windows.Documents.Run)
                        {
                            System.Windows.Documents.Run runSpan = (System.Windows.Documents.Run)spanInline;



                            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

                            if (runSpan.FontStyle.ToString() == "Italic")
                            {
                                fontStyle |= System.Drawing.FontStyle.Italic;
                            }
                            if (runSpan.FontWeight.ToString() == "Bold" || forceBold)
                            {
                                fontStyle |= System.Drawing.FontStyle.Bold;
                            }
                            if (runSpan.TextDecorations.Count > 0 || forceUnderline)
                            {
                                fontStyle |= System.Drawing.FontStyle.Underline;
                            }


                            System.Drawing.Font fnt = new System.Drawing.Font(fontName, fontSize, fontStyle);
                            // An empty run inside a Span is given a single space before output,
                            // which also changes the parsed Run itself; bare Runs outside Spans
                            // are passed on as they are.
                            if (runSpan.Text.Length == 0) { runSpan.Text = " "; }


                            string rawStr = string.Empty;
                            if (forceUpper)
                            {
                                rawStr = runSpan.Text.ToUpper();
                            }
                            else { rawStr = runSpan.Text; }
                            renPara.Content.AddText(rawStr, fnt);

                        }
                    }
                }
            }
            return renPara;
        }

        /// <summary>
        /// Same extraction as in dialogSplitter: from the first "&lt;Paragraph" to the end of the
        /// last "&lt;/Paragraph&gt;", or empty when there is none.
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
