using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageZoneText: handle on a page zone of that kind, through its glue WGPageZoneText; the handle owns the reference.
    /// </summary>
    public class CPageZoneText : CPageZone
    {
        internal WGPageZoneText m_wgPageZoneText;

        internal CPageZoneText(IntPtr ptr, bool isFromCreate = false) : base(ptr, false)
        {
            m_wgPageZoneText = new WGPageZoneText(ptr, isFromCreate);
        }

        public override void Dispose()
        {
            m_wgPageZoneText.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
