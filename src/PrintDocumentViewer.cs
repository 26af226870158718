using System.Windows.Controls;

namespace QuasaNor
{
    /// <summary>
    /// The viewer the print previews fill with their finished document; its own commands print it.
    /// </summary>
    class PrintDocumentViewer : DocumentViewer
    {
    }
}
