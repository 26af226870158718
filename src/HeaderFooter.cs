using C1.C1Preview;

namespace QuasaNor
{
    /// <summary>
    /// Builds the page header and footer of a print document. pageNumbers is "top", "bottom" or
    /// "none", and puts the page number in the header or the footer, or in neither.
    /// </summary>
    class HeaderFooter
    {
        public C1.C1Preview.RenderObject GenerateHeader(string pageNumbers, string ph)
        {
            RenderTable headerTable = new RenderTable();
            headerTable.Height = new Unit("0.5in");
            headerTable.Cells[0, 0].Style.TextAlignHorz = AlignHorzEnum.Left;
            headerTable.Cells[0, 1].Style.TextAlignHorz = AlignHorzEnum.Right;
            if (pageNumbers == "top") headerTable.Cells[0, 1].Text = "Page. [PageNo].";
            headerTable.Cells[0, 0].Text = ph;
            return headerTable;
        }

        public C1.C1Preview.RenderObject GenerateFooter(string pageNumbers)
        {
            RenderTable footerTable = new RenderTable();
            footerTable.Height = new Unit("0.5in");
            footerTable.Cells[0, 1].Style.TextAlignHorz = AlignHorzEnum.Right;
            if (pageNumbers == "bottom") footerTable.Cells[0, 1].Text = "Page. [PageNo].";
            return footerTable;
        }
    }
}
