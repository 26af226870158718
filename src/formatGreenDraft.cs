using C1.C1Preview;

namespace QuasaNor
{
    /// <summary>
    /// The green draft lays out the script as taped drama does, with the "greendraft" settings.
    /// </summary>
    class formatGreenDraft : formatTapedDrama
    {
        public formatGreenDraft(PrintDocumentViewer dv, C1PrintDocument pd, bool? addTitleSheet, string pageNumbers, bool? addEndMarker, string ph)
            : base(dv, pd, addTitleSheet, pageNumbers, addEndMarker, ph, "greendraft")
        {
        }
    }
}
