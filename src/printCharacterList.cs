/*
 * Builds a printable character list and shows it. It makes the main window's PreviewCanvas visible
 * and picks the paper size from pType. It then renders a centred "CHARACTERS" title and one table
 * per App.CastList member, each followed by a blank line. After ending the document, it loads its
 * fixed document sequence into the viewer and returns the document.
 */
using System.Collections.ObjectModel;
using System.Printing;
using System.Windows.Markup;
using System.Windows.Controls;
using C1.C1Preview;


namespace QuasaNor
{
    class printCharacterList
    {
        public C1PrintDocument Preview(string pType, string fName, PrintDocumentViewer dv)
        {
            // The main window's PreviewCanvas is made visible. A missing name would give null and
            // throw.
            Canvas displayCanvas = (Canvas)System.Windows.Application.Current.MainWindow.FindName("PreviewCanvas");

            displayCanvas.Visibility = System.Windows.Visibility.Visible;

            C1PrintDocument pd = new C1PrintDocument();
            // Any pType other than these two strings keeps the document's default paper size.
            switch (pType)
            {
                case "UK A4":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
                    break;
                case "US Letter":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter;
                    break;
            }

        
            
			
			pd.PageLayout.PageSettings.LeftMargin="1.0in" ;
			pd.PageLayout.PageSettings.TopMargin="1.0in" ;
			pd.PageLayout.PageSettings.BottomMargin="0.5in" ;
			
			
			pd.Style.FontName=fName ;
			pd.Style.FontSize=12 ;
			pd.AllowNonReflowableDocs=true;
			pd.StartDoc() ;
            RenderTable rtTitle = new RenderTable();
			rtTitle.Cells[0,0].Style.TextAlignHorz=AlignHorzEnum.Center;
			rtTitle.Cells[0,0].Style.FontUnderline=true;
			rtTitle.Cells[0,0].Text="CHARACTERS";
            pd.RenderBlock(rtTitle);
			
			formatBlank(pd);
			formatBlank(pd);

            ObservableCollection<CastMember> casting = App.CastList; 
            foreach(CastMember cm in casting)
            {
                // Row 0 pairs the short name, in a 2.5-inch left column, with the long name. Rows
                // 1 to 3 hold age, gender and notes under the long name.
                RenderTable rtCharacterList = new RenderTable(pd);
                rtCharacterList.Cols[0].Width = "2.5in";
                rtCharacterList.Cells[0, 0].Text = cm.ShortName;
                rtCharacterList.Cells[0, 1].Text = cm.LongName;
                rtCharacterList.Cells[1, 1].Text = cm.Age;
                rtCharacterList.Cells[2, 1].Text = cm.Gender;
                rtCharacterList.Cells[3, 1].Text = cm.Notes;
                pd.RenderBlock(rtCharacterList);
                formatBlank(pd);
            }

			// EndDoc must complete before FixedDocumentSequence is handed to the viewer.
			pd.EndDoc() ;
			dv.Document = pd.FixedDocumentSequence;
			
			
			System.Drawing.Printing.PrinterSettings pdSettings = new System.Drawing.Printing.PrinterSettings();
			pdSettings.DefaultPageSettings.PrinterSettings.PrintRange = System.Drawing.Printing.PrintRange.Selection ;
			pdSettings.MinimumPage=1;
			pdSettings.MaximumPage=pd.Pages.MaxPageNo ;
            return pd;
			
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
    }
}
