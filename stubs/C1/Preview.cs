// Stand-in for ComponentOne's C1PrintDocument family (C1.C1Preview), which no package registry serves.
// It is a plain layout engine, not a rebuild: RenderBlock places each object whole on the current
// page, heights are estimated from line counts and font sizes (reported in 1/300 inch, as the
// formatters expect), and EndDoc draws every page as plain text lines into a FixedDocumentSequence.
// Only the types and members QuasaNor calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace C1.C1Preview
{
    public enum AlignHorzEnum { Left, Center, Right }

    public enum BreakEnum { None, Line, Page }

    public enum SplitBehaviorEnum { SplitIfNeeded, SplitIfLarge }

    public enum TableSizingModeEnum { Auto, Fixed, Share }

    public enum PageNumberingChangeModeEnum { None, Start, Restart, Set, SetStartNumber }

    /// <summary>
    /// Inches are the only unit in this stub, and the string constructor reads nothing but a bare
    /// number or an "in" suffix. ComponentOne's Unit also takes other units, such as millimetres,
    /// centimetres and points.
    /// </summary>
    public enum UnitTypeEnum { Inch }

    /// <summary>
    /// A length in inches, made from text such as "1.5in" or a bare number of inches.
    /// </summary>
    public sealed class Unit
    {
        /// <summary>
        /// Here Auto is a plain zero-inch length, whereas ComponentOne treats Auto as sizing to
        /// content. An object or column given Auto is therefore laid out at zero width, and
        /// TextHeight then allows one character per line.
        /// </summary>
        public static readonly Unit Auto = new Unit(0, UnitTypeEnum.Inch);

        public Unit(double value, UnitTypeEnum units)
        {
            Value = value;
            Units = units;
        }

        public Unit(string text)
            : this(double.Parse(text.Trim().EndsWith("in") ? text.Trim().Substring(0, text.Trim().Length - 2) : text, CultureInfo.InvariantCulture), UnitTypeEnum.Inch)
        {
        }

        public double Value { get; private set; }

        public UnitTypeEnum Units { get; private set; }

        public static implicit operator Unit(string text)
        {
            return new Unit(text);
        }
    }

    public struct SizeD
    {
        public SizeD(double height)
            : this()
        {
            Height = height;
        }

        public double Height { get; private set; }
    }

    /// <summary>
    /// Every value left unset is taken from the enclosing object's style, and finally from the document's.
    /// </summary>
    public class Style
    {
        private string fontName;
        private float? fontSize, lineSpacing;
        private bool? fontBold, fontUnderline;
        private AlignHorzEnum? textAlignHorz;

        public string FontName { get { return fontName ?? "Arial"; } set { fontName = value; } }

        public float FontSize { get { return fontSize ?? 10; } set { fontSize = value; } }

        public float LineSpacing { get { return lineSpacing ?? 100; } set { lineSpacing = value; } }

        public bool FontBold { get { return fontBold ?? false; } set { fontBold = value; } }

        public bool FontUnderline { get { return fontUnderline ?? false; } set { fontUnderline = value; } }

        public AlignHorzEnum TextAlignHorz { get { return textAlignHorz ?? AlignHorzEnum.Left; } set { textAlignHorz = value; } }

        internal Style Over(Style parent)
        {
            Style s = new Style();
            s.fontName = fontName ?? parent.fontName;
            s.fontSize = fontSize ?? parent.fontSize;
            s.lineSpacing = lineSpacing ?? parent.lineSpacing;
            s.fontBold = fontBold ?? parent.fontBold;
            s.fontUnderline = fontUnderline ?? parent.fontUnderline;
            s.textAlignHorz = textAlignHorz ?? parent.textAlignHorz;
            return s;
        }

        /// <summary>
        /// Inches taken by the text at the given width: about 1.2 lines of the font size per line, and
        /// 0.6 of it per character. Empty text takes no room.
        /// </summary>
        internal double TextHeight(string text, double width)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            double perLine = Math.Max(1, Math.Floor(width * 72 / (FontSize * 0.6)));
            double lines = text.Split('\n').Sum(l => Math.Max(1, Math.Ceiling(l.Length / perLine)));
            return lines * FontSize * 1.2 / 72 * LineSpacing / 100;
        }
    }

    public class PageNumberingChange
    {
        public PageNumberingChange(PageNumberingChangeModeEnum mode, int value)
        {
            Mode = mode;
            Value = value;
        }

        internal PageNumberingChangeModeEnum Mode { get; private set; }

        internal int Value { get; private set; }
    }

    public abstract class RenderObject
    {
        private readonly Style style = new Style();

        public Style Style { get { return style; } }

        public BreakEnum BreakBefore { get; set; }

        public BreakEnum BreakAfter { get; set; }

        public Unit Width { get; set; }

        public Unit Height { get; set; }

        public PageNumberingChange PageNumberingChange { get; set; }

        internal C1PrintDocument Document { get; set; }

        /// <summary>
        /// The height in 1/300 inch at the given width; the object must be in a document's body first.
        /// </summary>
        public SizeD CalcSize(Unit width, Unit height)
        {
            return new SizeD(Measure(width.Value, Document.Style) * 300);
        }

        /// <summary>
        /// Inches of height at the given width, under the style of whatever holds the object.
        /// </summary>
        internal double Measure(double width, Style parent)
        {
            double height = MeasureContent(Width == null ? width : Width.Value, Style.Over(parent));
            return Height == null ? height : Math.Max(height, Height.Value);
        }

        internal abstract double MeasureContent(double width, Style style);
    }

    public class RenderEmpty : RenderObject
    {
        public RenderEmpty() { }

        public RenderEmpty(C1PrintDocument document) { }

        internal override double MeasureContent(double width, Style style)
        {
            return 0;
        }
    }

    public class RenderText : RenderObject
    {
        public RenderText() { }

        public RenderText(C1PrintDocument document) { }

        public string Text { get; set; }

        internal override double MeasureContent(double width, Style style)
        {
            return style.TextHeight(Text, width);
        }
    }

    /// <summary>
    /// One piece of paragraph text with the look of the font it was added with.
    /// </summary>
    public class ParagraphText
    {
        internal string Text;
        internal string FontName;
        internal float Size;
        internal bool Bold, Italic, Underline;
    }

    public class ParagraphContent : Collection<ParagraphText>
    {
        public void AddText(string text, System.Drawing.Font font)
        {
            Add(new ParagraphText { Text = text, FontName = font.Name, Size = font.SizeInPoints, Bold = font.Bold, Italic = font.Italic, Underline = font.Underline });
        }
    }

    public class RenderParagraph : RenderObject
    {
        private readonly ParagraphContent content = new ParagraphContent();

        public ParagraphContent Content { get { return content; } }

        /// <summary>
        /// The text of all pieces; setting it keeps the look of the first piece.
        /// </summary>
        public string Text
        {
            get { return string.Concat(content.Select(t => t.Text)); }
            set
            {
                ParagraphText first = content.Count > 0 ? content[0] : new ParagraphText();
                content.Clear();
                first.Text = value;
                content.Add(first);
            }
        }

        internal override double MeasureContent(double width, Style style)
        {
            Style sized = new Style();
            if (content.Count > 0) sized.FontSize = content.Max(t => t.Size);
            return sized.Over(style).TextHeight(Text, width);
        }
    }

    public class TableCell
    {
        private readonly Style style = new Style();

        public Style Style { get { return style; } }

        public string Text { get; set; }

        public RenderObject RenderObject { get; set; }
    }

    public class TableCol
    {
        private readonly Style style = new Style();

        public Style Style { get { return style; } }

        public Unit Width { get; set; }
    }

    public class TableRow
    {
        public Unit Height { get; set; }
    }

    public class TableCells
    {
        private readonly Dictionary<Tuple<int, int>, TableCell> cells = new Dictionary<Tuple<int, int>, TableCell>();

        internal int RowCount, ColCount;

        public TableCell this[int row, int col]
        {
            get
            {
                TableCell cell;
                if (!cells.TryGetValue(Tuple.Create(row, col), out cell))
                {
                    cell = new TableCell();
                    cells.Add(Tuple.Create(row, col), cell);
                    RowCount = Math.Max(RowCount, row + 1);
                    ColCount = Math.Max(ColCount, col + 1);
                }
                return cell;
            }
        }

        internal TableCell Find(int row, int col)
        {
            TableCell cell;
            cells.TryGetValue(Tuple.Create(row, col), out cell);
            return cell;
        }
    }

    /// <summary>
    /// Rows, columns and cells are made as they are first used.
    /// </summary>
    public class Grows<T> where T : new()
    {
        private readonly List<T> items = new List<T>();

        public T this[int index]
        {
            get
            {
                while (items.Count <= index) items.Add(new T());
                return items[index];
            }
        }

        internal int Count { get { return items.Count; } }

        internal T Find(int index)
        {
            return index < items.Count ? items[index] : default(T);
        }
    }

    public class RenderTable : RenderObject
    {
        private readonly TableCells cells = new TableCells();
        private readonly Grows<TableCol> cols = new Grows<TableCol>();
        private readonly Grows<TableRow> rows = new Grows<TableRow>();

        public RenderTable() { }

        public RenderTable(C1PrintDocument document) { }

        public RenderTable(int rowCount, int colCount)
        {
            cells.RowCount = rowCount;
            cells.ColCount = colCount;
        }

        public TableCells Cells { get { return cells; } }

        public Grows<TableCol> Cols { get { return cols; } }

        public Grows<TableRow> Rows { get { return rows; } }

        public RenderObject KeepTogether { get; set; }

        /// <summary>
        /// This property and the two split settings below are stored but never read by the layout.
        /// ComponentOne uses them to size columns and to split a table across pages. Here column
        /// widths come only from ColumnWidths, and RenderBlock always moves the table whole.
        /// </summary>
        public TableSizingModeEnum ColumnSizingMode { get; set; }

        public SplitBehaviorEnum RowsSplitBehavior { get; set; }

        public SplitBehaviorEnum SplitVertBehavior { get; set; }

        /// <summary>
        /// Columns with a width keep it; the others share what is left equally.
        /// </summary>
        internal double[] ColumnWidths(double width)
        {
            double[] widths = new double[Math.Max(1, Math.Max(cells.ColCount, cols.Count))];
            double fixedWidth = 0;
            int free = 0;
            for (int c = 0; c < widths.Length; c++)
            {
                TableCol col = cols.Find(c);
                if (col != null && col.Width != null) { widths[c] = col.Width.Value; fixedWidth += widths[c]; }
                else free++;
            }
            for (int c = 0; c < widths.Length; c++)
            {
                TableCol col = cols.Find(c);
                if (col == null || col.Width == null) widths[c] = Math.Max(0, width - fixedWidth) / free;
            }
            return widths;
        }

        internal int RowCount { get { return Math.Max(cells.RowCount, rows.Count); } }

        internal Style CellStyle(int row, int col, Style tableStyle)
        {
            TableCol column = cols.Find(col);
            Style s = column == null ? tableStyle : column.Style.Over(tableStyle);
            TableCell cell = cells.Find(row, col);
            return cell == null ? s : cell.Style.Over(s);
        }

        internal double RowHeight(int row, double[] widths, Style tableStyle)
        {
            TableRow tableRow = rows.Find(row);
            double height = tableRow == null || tableRow.Height == null ? 0 : tableRow.Height.Value;
            for (int c = 0; c < widths.Length; c++)
            {
                TableCell cell = cells.Find(row, c);
                if (cell == null) continue;
                Style s = CellStyle(row, c, tableStyle);
                height = Math.Max(height, cell.RenderObject != null ? cell.RenderObject.Measure(widths[c], s) : s.TextHeight(cell.Text, widths[c]));
            }
            return height;
        }

        internal override double MeasureContent(double width, Style style)
        {
            double[] widths = ColumnWidths(width);
            double height = 0;
            for (int r = 0; r < RowCount; r++) height += RowHeight(r, widths, style);
            return height;
        }
    }

    public class RenderObjectCollection : Collection<RenderObject>
    {
        private readonly C1PrintDocument owner;

        internal RenderObjectCollection(C1PrintDocument owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, RenderObject item)
        {
            item.Document = owner;
            base.InsertItem(index, item);
        }
    }

    public class RenderArea
    {
        internal RenderArea(C1PrintDocument owner)
        {
            Children = new RenderObjectCollection(owner);
        }

        public RenderObjectCollection Children { get; private set; }
    }

    public class C1PageSettings
    {
        public C1PageSettings()
        {
            PaperKind = System.Drawing.Printing.PaperKind.Letter;
            LeftMargin = RightMargin = TopMargin = BottomMargin = "1in";
        }

        public System.Drawing.Printing.PaperKind PaperKind { get; set; }

        /// <summary>
        /// Any paper kind other than A4 gives Letter width and height in this stub, while
        /// ComponentOne sizes the page from whichever paper kind is set.
        /// </summary>
        public Unit Width { get { return PaperKind == System.Drawing.Printing.PaperKind.A4 ? "8.27in" : "8.5in"; } }

        public Unit Height { get { return PaperKind == System.Drawing.Printing.PaperKind.A4 ? "11.69in" : "11in"; } }

        public Unit LeftMargin { get; set; }

        public Unit RightMargin { get; set; }

        public Unit TopMargin { get; set; }

        public Unit BottomMargin { get; set; }
    }

    public class PageLayout
    {
        private readonly C1PageSettings pageSettings = new C1PageSettings();

        public C1PageSettings PageSettings { get { return pageSettings; } }

        public RenderObject PageHeader { get; set; }

        public RenderObject PageFooter { get; set; }
    }

    public class PageLayouts
    {
        public PageLayouts()
        {
            PrintHeaderOnFirstPage = PrintFooterOnFirstPage = true;
        }

        public bool PrintHeaderOnFirstPage { get; set; }

        public bool PrintFooterOnFirstPage { get; set; }
    }

    public class Page
    {
        internal readonly List<RenderObject> Objects = new List<RenderObject>();
        internal double Used;
        internal int Number;

        internal Page(C1PrintDocument document, int pageNo, int number)
        {
            Document = document;
            PageNo = pageNo;
            Number = number;
        }

        public C1PrintDocument Document { get; private set; }

        public int PageNo { get; private set; }

        public bool IsEmpty { get { return Used <= 0; } }
    }

    public class PageCollection : Collection<Page>
    {
        public int MaxPageNo { get { return Count; } }
    }

    public class C1PrintDocument
    {
        private readonly PageLayout pageLayout = new PageLayout();
        private readonly PageLayouts pageLayouts = new PageLayouts();
        private readonly Style style = new Style();
        private readonly PageCollection pages = new PageCollection();
        private readonly RenderArea body;

        public C1PrintDocument()
        {
            body = new RenderArea(this);
        }

        public PageLayout PageLayout { get { return pageLayout; } }

        public PageLayouts PageLayouts { get { return pageLayouts; } }

        public Style Style { get { return style; } }

        public RenderArea Body { get { return body; } }

        public PageCollection Pages { get { return pages; } }

        public bool AllowNonReflowableDocs { get; set; }

        public System.Drawing.Imaging.EmfType EmfType { get; set; }

        public System.Windows.Documents.FixedDocumentSequence FixedDocumentSequence { get; private set; }

        public Page CurrentPage { get { return pages[pages.Count - 1]; } }

        internal double BodyWidth
        {
            get { C1PageSettings ps = pageLayout.PageSettings; return ps.Width.Value - ps.LeftMargin.Value - ps.RightMargin.Value; }
        }

        internal double HeaderHeight(Page page)
        {
            bool shown = page.PageNo > 1 || pageLayouts.PrintHeaderOnFirstPage;
            return shown && pageLayout.PageHeader != null ? pageLayout.PageHeader.Measure(BodyWidth, style) : 0;
        }

        internal double FooterHeight(Page page)
        {
            bool shown = page.PageNo > 1 || pageLayouts.PrintFooterOnFirstPage;
            return shown && pageLayout.PageFooter != null ? pageLayout.PageFooter.Measure(BodyWidth, style) : 0;
        }

        /// <summary>
        /// Room left for the body on the current page, in 1/300 inch.
        /// </summary>
        public double AvailableBlockFlowHeight
        {
            get
            {
                C1PageSettings ps = pageLayout.PageSettings;
                Page page = CurrentPage;
                double height = ps.Height.Value - ps.TopMargin.Value - ps.BottomMargin.Value - HeaderHeight(page) - FooterHeight(page);
                return Math.Max(0, height - page.Used) * 300;
            }
        }

        /// <summary>
        /// A document built block by block with RenderBlock must be allowed before it is started.
        /// </summary>
        public void StartDoc()
        {
            if (!AllowNonReflowableDocs) throw new InvalidOperationException("AllowNonReflowableDocs must be set before StartDoc.");
            pages.Clear();
            body.Children.Clear();
            pages.Add(new Page(this, 1, 1));
        }

        private void NewPage()
        {
            pages.Add(new Page(this, pages.Count + 1, CurrentPage.Number + 1));
        }

        /// <summary>
        /// Places the object whole: on a new page when it breaks before or does not fit in what is left.
        /// </summary>
        public void RenderBlock(RenderObject ro)
        {
            body.Children.Add(ro);
            if (ro.BreakBefore == BreakEnum.Page && !CurrentPage.IsEmpty) NewPage();
            double height = ro.Measure(BodyWidth, style);
            if (height * 300 > AvailableBlockFlowHeight && !CurrentPage.IsEmpty) NewPage();
            CurrentPage.Objects.Add(ro);
            CurrentPage.Used += height;
            if (ro.PageNumberingChange != null && ro.PageNumberingChange.Mode != PageNumberingChangeModeEnum.None)
            {
                CurrentPage.Number = ro.PageNumberingChange.Value;
            }
            if (ro.BreakAfter == BreakEnum.Page) NewPage();
        }

        public void EndDoc()
        {
            if (pages.Count > 1 && CurrentPage.Objects.Count == 0) pages.RemoveAt(pages.Count - 1);
            FixedDocumentSequence = FixedPageWriter.Write(this);
        }
    }
}
