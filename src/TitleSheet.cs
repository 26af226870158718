/*
 * Writes a title page into a print document. Title and author are centred below a three-inch top
 * gap, and contact details follow left-aligned after a further gap. An empty block with a page
 * break comes last, so content rendered afterwards starts on the next page.
 */
using System.Windows.Controls;
using C1.C1Preview;
using System.Drawing.Printing;




namespace QuasaNor
{
    class TitleSheet
    {
        public void generateTitleSheet(C1.C1Preview.C1PrintDocument pd,string scriptType )
        {

            formatManager fmt = new formatManager(scriptType);





            pd.PageLayouts.PrintFooterOnFirstPage = false;  // no footer on the title sheet
            pd.PageLayouts.PrintHeaderOnFirstPage = false;  // and no header



            C1.C1Preview.RenderTable rt = new RenderTable(pd);
            rt.Style.TextAlignHorz = AlignHorzEnum.Center;
            // Column 0 stays empty at one inch wide, pushing the text column in from the left
            // edge. Rows 1 onward carry the text, while row 0's height alone makes the vertical
            // gap.
            rt.Cols[0].Width = "1.0in";

            ScriptMetaData sMetaData = App.MetaData;

            rt.Rows[0].Height = "3in";
            rt.Cells[1, 1].Text = sMetaData.ScriptTitle;
            rt.Cells[2, 1].Text = " ";
            rt.Cells[3, 1].Text = "by";
            rt.Cells[4, 1].Text = " ";
            rt.Cells[5, 1].Text = sMetaData.AuthorName;


            pd.RenderBlock(rt);


            rt = new RenderTable(pd);
            rt.Style.TextAlignHorz = AlignHorzEnum.Left;

            rt.Cols[0].Width = "1.0in";

            // In this second table, row 0's 3.5-inch height separates the contact block from the
            // author line above it.
            rt.Rows[0].Height = "3.5in";
            rt.Cells[1, 1].Text = sMetaData.ContactEmail;
            rt.Cells[2, 1].Text = sMetaData.ContactTelephone;
            rt.Cells[3, 1].Text = sMetaData.ContactAdress1;
            rt.Cells[4, 1].Text = sMetaData.ContactAdress2;
            rt.Cells[5, 1].Text = sMetaData.ContactAdress3;
            rt.Cells[6, 1].Text = sMetaData.ContactAdress4;




            pd.RenderBlock(rt);



            RenderEmpty rtBreak = new RenderEmpty(pd);
            rtBreak.BreakAfter = BreakEnum.Page;
            pd.RenderBlock(rtBreak);

        }
    }
}
