// Part of the C1PrintDocument stand-in (see Preview.cs): draws the laid-out pages as plain text
// lines on FixedPages, each object indented by its table's column widths, with the page header and
// footer and "[PageNo]" replaced by the page's number.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace C1.C1Preview
{
    internal static class FixedPageWriter
    {
        private const double Dpi = 96;

        internal static FixedDocumentSequence Write(C1PrintDocument pd)
        {
            C1PageSettings ps = pd.PageLayout.PageSettings;
            FixedDocument document = new FixedDocument();
            document.DocumentPaginator.PageSize = new Size(ps.Width.Value * Dpi, ps.Height.Value * Dpi);
            foreach (Page page in pd.Pages)
            {
                FixedPage fixedPage = new FixedPage();
                fixedPage.Width = ps.Width.Value * Dpi;
                fixedPage.Height = ps.Height.Value * Dpi;
                fixedPage.Background = Brushes.White;
                double x = ps.LeftMargin.Value;
                double y = ps.TopMargin.Value;
                double headerHeight = pd.HeaderHeight(page);
                if (headerHeight > 0) Draw(fixedPage, pd.PageLayout.PageHeader, x, y, pd.BodyWidth, pd.Style, page.Number);
                y += headerHeight;
                foreach (RenderObject ro in page.Objects)
                {
                    Draw(fixedPage, ro, x, y, pd.BodyWidth, pd.Style, page.Number);
                    y += ro.Measure(pd.BodyWidth, pd.Style);
                }
                double footerHeight = pd.FooterHeight(page);
                if (footerHeight > 0)
                {
                    Draw(fixedPage, pd.PageLayout.PageFooter, x, ps.Height.Value - ps.BottomMargin.Value - footerHeight, pd.BodyWidth, pd.Style, page.Number);
                }
                PageContent content = new PageContent();
                ((IAddChild)content).AddChild(fixedPage);
                document.Pages.Add(content);
            }
            FixedDocumentSequence sequence = new FixedDocumentSequence();
            DocumentReference reference = new DocumentReference();
            reference.SetDocument(document);
            sequence.References.Add(reference);
            return sequence;
        }

        private static void Draw(FixedPage page, RenderObject ro, double x, double y, double width, Style parent, int pageNumber)
        {
            if (ro.Width != null) width = ro.Width.Value;
            Style style = ro.Style.Over(parent);
            RenderText text = ro as RenderText;
            if (text != null) AddText(page, text.Text, x, y, width, style, pageNumber);
            RenderParagraph paragraph = ro as RenderParagraph;
            if (paragraph != null)
            {
                TextBlock block = AddText(page, string.Empty, x, y, width, style, pageNumber);
                foreach (ParagraphText part in paragraph.Content)
                {
                    Run run = new Run(part.Text);
                    run.FontFamily = new FontFamily(part.FontName);
                    run.FontSize = part.Size * Dpi / 72;
                    if (part.Bold) run.FontWeight = FontWeights.Bold;
                    if (part.Italic) run.FontStyle = FontStyles.Italic;
                    if (part.Underline) run.TextDecorations = TextDecorations.Underline;
                    block.Inlines.Add(run);
                }
            }
            RenderTable table = ro as RenderTable;
            if (table != null)
            {
                double[] widths = table.ColumnWidths(width);
                for (int r = 0; r < table.RowCount; r++)
                {
                    double cellX = x;
                    for (int c = 0; c < widths.Length; c++)
                    {
                        TableCell cell = table.Cells.Find(r, c);
                        Style cellStyle = table.CellStyle(r, c, style);
                        if (cell != null && cell.RenderObject != null) Draw(page, cell.RenderObject, cellX, y, widths[c], cellStyle, pageNumber);
                        else if (cell != null) AddText(page, cell.Text, cellX, y, widths[c], cellStyle, pageNumber);
                        cellX += widths[c];
                    }
                    y += table.RowHeight(r, widths, style);
                }
            }
        }

        private static TextBlock AddText(FixedPage page, string text, double x, double y, double width, Style style, int pageNumber)
        {
            TextBlock block = new TextBlock();
            // Only the [PageNo] tag is replaced here, with the number RenderBlock gave the page.
            // ComponentOne also expands other tags such as [PageCount], which this stub leaves as
            // literal text.
            block.Text = (text ?? string.Empty).Replace("[PageNo]", pageNumber.ToString());
            block.Width = width * Dpi;
            block.TextWrapping = TextWrapping.Wrap;
            block.FontFamily = new FontFamily(style.FontName);
            block.FontSize = style.FontSize * Dpi / 72;
            block.LineHeight = block.FontSize * 1.2 * style.LineSpacing / 100;
            block.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            if (style.FontBold) block.FontWeight = FontWeights.Bold;
            if (style.FontUnderline) block.TextDecorations = TextDecorations.Underline;
            block.TextAlignment = style.TextAlignHorz == AlignHorzEnum.Center ? TextAlignment.Center
                : style.TextAlignHorz == AlignHorzEnum.Right ? TextAlignment.Right : TextAlignment.Left;
            FixedPage.SetLeft(block, x * Dpi);
            FixedPage.SetTop(block, y * Dpi);
            page.Children.Add(block);
            return block;
        }
    }
}
