using C1.C1Preview;

namespace QuasaNor
{
    /// <summary>
    /// One line of a speech: the parenthetical before it, if any, and the dialog itself.
    /// </summary>
    class dialogPart
    {
        public RenderParagraph stageDirection { get; set; }
        public RenderParagraph dialog { get; set; }
    }
}
