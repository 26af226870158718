/*
 * Tests where HeaderFooter puts the page number for each placement choice, and which numbers
 * numToWord spells out.
 */
using C1.C1Preview;
using Xunit;

namespace QuasaNor.Tests
{
    public class PrintPartsTests
    {
        [Fact]
        public void PageNumberGoesWhereTheWriterChose()
        {
            HeaderFooter hf = new HeaderFooter();

            // Cell [0,0] holds the title and cell [0,1] the page number, so "top" puts "[PageNo]"
            // in the header and leaves the footer's cell null.
            RenderTable topHeader = (RenderTable)hf.GenerateHeader("top", "My Script");
            Assert.Equal("My Script", topHeader.Cells[0, 0].Text);
            Assert.Contains("[PageNo]", topHeader.Cells[0, 1].Text);
            Assert.Null(((RenderTable)hf.GenerateFooter("top")).Cells[0, 1].Text);

            Assert.Null(((RenderTable)hf.GenerateHeader("bottom", "")).Cells[0, 1].Text);
            Assert.Contains("[PageNo]", ((RenderTable)hf.GenerateFooter("bottom")).Cells[0, 1].Text);

            // With "none", neither the header nor the footer gets a page number.
            Assert.Null(((RenderTable)hf.GenerateHeader("none", "")).Cells[0, 1].Text);
            Assert.Null(((RenderTable)hf.GenerateFooter("none")).Cells[0, 1].Text);
        }

        [Fact]
        public void ActNumbersAreSpeltFromOneToTwenty()
        {
            Assert.Equal("One", new numToWord(1).word);
            Assert.Equal("Twenty", new numToWord(20).word);
        }

        [Fact]
        public void OtherNumbersStayDigits()
        {
            // 0 and 21 lie just outside the range 1 to 20, so they stay as digits.
            Assert.Equal("21", new numToWord(21).word);
            Assert.Equal("0", new numToWord(0).word);
        }
    }
}
