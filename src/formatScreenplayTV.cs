using C1.C1Preview;

namespace QuasaNor
{
    /// <summary>
    /// The TV screenplay lays out the script as a screenplay, with the "screenplaytv" settings: in
    /// acts, opening with a teaser, and ending with its own end marker.
    /// </summary>
    class formatScreenplayTV : formatScreenplay
    {
        public formatScreenplayTV(PrintDocumentViewer dv, C1PrintDocument pdIn, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
            : base(dv, pdIn, addTitleSheet, pageNumbers, addEndMarker, ph, "screenplaytv")
        {
        }
    }
}
