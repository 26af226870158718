/*
 * Builds a print preview of the plot outline. Preview shows the PreviewCanvas, creates a
 * C1PrintDocument sized to A4 or US Letter and puts the script title plus " - Outline" in the page
 * header. It then renders each plot note's text as a one-row table with blank lines between. After
 * EndDoc, the document's fixed sequence is handed to the viewer and the document is returned.
 */
using System.Printing;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using C1.C1Report;
using C1.C1Report.Schema;
using C1.WPF.SpellChecker;
using C1.C1Preview;
using C1.Document;
using Microsoft.Win32;
using System.Drawing.Printing;


namespace QuasaNor
{
    class PrintOutline
    {
        public C1PrintDocument Preview(string pType, string fName, PrintDocumentViewer dv)
        {
            // The main window must contain an element named PreviewCanvas; otherwise the cast or
            // the Visibility assignment fails.
            Canvas pc = (Canvas)Application.Current.MainWindow.FindName("PreviewCanvas");
            pc.Visibility = Visibility.Visible;

            C1PrintDocument pd = new C1PrintDocument();
            // Any other pType leaves the paper size at the document's default.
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
            pd.PageLayout.PageSettings.BottomMargin = "0.5in";
            pd.Style.FontName = fName;
            pd.Style.FontSize = 12;
            pd.AllowNonReflowableDocs = true;
            pd.StartDoc();         

            ScriptMetaData md = App.MetaData;
            
            HeaderFooter headerFooter = new HeaderFooter();         
            pd.PageLayout.PageHeader = headerFooter.GenerateHeader("top", md.ScriptTitle + " - Outline");         
            // Two single-space lines put a gap between the page header and the first note.
            formatBlank(pd);
            formatBlank(pd);

            ObservableCollection<PlotNote> plotNotes = App.PlotNotes;
            foreach (PlotNote pn in plotNotes)
            {
                RenderTable rt = new RenderTable(pd);
                // The empty 1-inch first column indents each note's text, which is held in column
                // 1.
                rt.Cols[0].Width = "1.0in";
                rt.Cells[0, 1].Text = pn.NoteText;
                pd.RenderBlock(rt);
                formatBlank(pd);
            }
            pd.EndDoc();
            dv.Document = pd.FixedDocumentSequence;
            PrinterSettings ps = new PrinterSettings();
            ps.DefaultPageSettings.PrinterSettings.PrintRange = PrintRange.Selection;
            ps.MinimumPage = 1;
            ps.MaximumPage = pd.Pages.MaxPageNo;    
      
            return pd;
        }

        private void formatBlank(C1PrintDocument pd)
        {
            RenderText rt = new RenderText(pd);
            rt.Text = " ";
            pd.RenderBlock(rt);
        }

    }
}
