/*
 * Builds the script print preview. It reveals the main window's PreviewCanvas, picks the paper
 * size, and reads title-sheet, end-marker, page-number and header options from named main-window
 * controls. It then hands the new document to the formatter class chosen by the format name.
 * Finally it stores the paper and format choices in the user settings, ends the document, shows
 * its pages in the viewer and returns it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using C1.C1Preview;

namespace QuasaNor
{
    class printPreview
    {
         public C1.C1Preview.C1PrintDocument Preview(string fType, string pType, PrintDocumentViewer dv)
        {

                Canvas c = (Canvas)System.Windows.Application.Current.MainWindow.FindName("PreviewCanvas");
                c.Visibility = Visibility.Visible;


            // build our example document

            C1PrintDocument pd = new C1PrintDocument();
            // Paper names other than these two leave the document's default paper kind.
            switch (pType)
            {
                case "UK A4":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
                    break;
                case "US Letter":
                    pd.PageLayout.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter;
                    break;
            }

            // First define the page options for the first page of the print

            CheckBox pgtitle = (CheckBox)System.Windows.Application.Current.MainWindow.FindName("chkTitleSheet");
            // The checkbox values stay nullable and are passed on as they are, so an indeterminate
            // box reaches the formatter as null.
            bool? generateTitleSheet = pgtitle.IsChecked;
            CheckBox chkendmarker = (CheckBox)System.Windows.Application.Current.MainWindow.FindName("chkEndMarker");
            bool? generateEndMarker = chkendmarker.IsChecked;
            CheckBox pgno = (CheckBox)System.Windows.Application.Current.MainWindow.FindName("chkPageNumbers");
            ComboBox cbopg = (ComboBox)(System.Windows.Application.Current.MainWindow.FindName("cboPageNumbers"));
            // Position defaults to "none". When page numbers are ticked, it becomes the Tag text
            // of the selected combo item, so each item's Tag carries the position name that is
            // passed to the formatter.
            string pageNumberPosition = "none";
            if (pgno.IsChecked == true)
            {
                System.Windows.Controls.ComboBoxItem cbi = (System.Windows.Controls.ComboBoxItem)cbopg.SelectedItem;
                pageNumberPosition = cbi.Tag.ToString();
            }
            TextBox txtPageHeader = (TextBox)System.Windows.Application.Current.MainWindow.FindName("PageHeader");


            // Each formatter is constructed with the shared pd and dv and then discarded, so its
            // effect is whatever it does to them. An unknown format name matches no case, and the
            // empty document is still ended and shown.
            switch (fType)
            {
                case "screenplay":
                    
                    new formatScreenplay(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "screenplayTV":

                    new formatScreenplayTV(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "radioscene":

                    new formatRadioSceneStyle(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "tapeddrama":

                    new formatTapedDrama(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "ukstage":
                    new formatUKStage(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "tapedsitcom":
                    new formatTapedSitcom(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "tapedlive":
                    new formatTapedLive(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "threecam":
                    new formatTVThreeCamera(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
                case "greendraft":
                    new formatGreenDraft(dv, pd, generateTitleSheet, pageNumberPosition, generateEndMarker, txtPageHeader.Text);
                    break;
            }

            // Now that they are done we can save those settings for
            // future sessions..



            userSettings mysettings = App.globalUserSettings;
            // These settings are saved before EndDoc, so they are stored even if the layout step
            // after them throws.
            mysettings.LastPaperSizeUsed = pType;
            mysettings.LastFormatUsed = fType;
            mysettings.Save();

            pd.EndDoc(); // required to complete the document layout


            // Assigned after EndDoc, so the viewer receives the finished layout.
            dv.Document = pd.FixedDocumentSequence;

            System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();

            ps.DefaultPageSettings.PrinterSettings.PrintRange = 
                System.Drawing.Printing.PrintRange.Selection;

      
            ps.MinimumPage = 1;
            // The page range of 1 to MaxPageNo is set on a printer settings object that is local
            // to this method.
            ps.MaximumPage = pd.Pages.MaxPageNo;

            // ok... at this point we HAVE a pd representing the current layout
            // and we can use that directly if you want UNTIL any changes ar emade..
            return pd;
        }

        /// <summary>
        /// Renders a block holding one space, making a blank line in the document's default style.
        /// </summary>
        private void formatBlank(C1PrintDocument pd)
        {
            RenderText blank = new RenderText(pd);
            blank.Text = " ";
            pd.RenderBlock(blank);
        }

    }
}
