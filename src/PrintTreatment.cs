/*
 * Builds a C1 print document from the contents of a C1 rich text box and shows it in the preview
 * viewer. Preview reveals the main window's PreviewCanvas and sets the paper size, margins and
 * font. It adds a header and writes each run of each paragraph as its own one-row table, then ends
 * the document and hands its fixed pages to the viewer.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using C1.C1Preview;
using C1.WPF.RichTextBox.Documents;

namespace QuasaNor
{
    class PrintTreatment
    {
        internal C1PrintDocument Preview(string pType, string fName,
                                PrintDocumentViewer dv,
                                C1.WPF.RichTextBox.C1RichTextBox rtb,
                                string docname
                                )
        {
            Canvas c = (Canvas)System.Windows.Application.Current.MainWindow.FindName("PreviewCanvas");
            c.Visibility = Visibility.Visible;

            // build our example document

            C1PrintDocument pd = new C1PrintDocument();
            // Only the two listed paper names set a paper kind; any other value leaves the
            // document's default.
            switch (pType)
            {
                case "UK A4":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
                    break;
                case "US Letter":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter;
                    break;
            }
            pd.PageLayout.PageSettings.LeftMargin = "0in";
            pd.PageLayout.PageSettings.TopMargin = "0.5in";
            pd.PageLayout.PageSettings.BottomMargin = "1.0in";


            // configure default document font
            pd.Style.FontName = fName;
            pd.Style.FontSize = 12;


            // allow expansion of the C1Document in the preview
            pd.AllowNonReflowableDocs = true;

            // Blocks are rendered between this StartDoc and the EndDoc further down, which
            // completes the layout before the pages are read.
            pd.StartDoc();

            // Do the header
            HeaderFooter hf = new HeaderFooter();
            pd.PageLayout.PageHeader = hf.GenerateHeader("top", docname + " - Treatment");

            // do the parsing of the rtbox here..
            foreach (C1Block blk in rtb.Document.Blocks)
            {
                if (blk is C1Paragraph)
                {
                    C1Paragraph p = (C1Paragraph)blk;
                    // Only C1Run inlines inside C1Paragraph blocks are written; other inline kinds
                    // and other block kinds produce no output.
                    foreach (C1Inline inl in p.Inlines)
                    {
                        if (inl is C1Run)
                        {
                            // cast it
                            C1Run run = (C1Run)inl;

                            // begin writing the C1doc
                            RenderTable rt = new RenderTable(pd);
                            RenderText runText = new RenderText();
                            runText.Text = run.Text;
                            // Column 0 gets no content but is one inch wide, so the run text in
                            // column 1 is pushed in by that width; with the zero left margin, that
                            // column acts as the page's left margin.
                            rt.Cols[0].Width = "1.0in";
                            rt.Cells[0, 1].RenderObject = runText;
                            pd.RenderBlock(rt);



                        }
                    }
                }
            }


            pd.EndDoc(); // required to complete the document layout


            dv.Document = pd.FixedDocumentSequence;

            System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();


            ps.DefaultPageSettings.PrinterSettings.PrintRange =
                System.Drawing.Printing.PrintRange.Selection;


            ps.MinimumPage = 1;
            // The upper page bound is read after EndDoc, so it reflects the finished layout.
            ps.MaximumPage = pd.Pages.MaxPageNo;

            return pd;
        }


        /// <summary>
        /// Adds a block holding a single space, giving a one-line gap in the document's default
        /// style.
        /// </summary>
        private void formatBlank(C1PrintDocument pd)
        {
            RenderText blank = new RenderText(pd);
            blank.Text = " ";
            pd.RenderBlock(blank);
        }



    }
}
