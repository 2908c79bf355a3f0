using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageZoneGraphic: handle on a page zone of that kind, through its glue WGPageZoneGraphic; the handle owns the reference.
    /// </summary>
    public class CPageZoneGraphic : CPageZone
    {
        internal WGPageZoneGraphic m_wgPageZoneGraphic;

        internal CPageZoneGraphic(IntPtr ptr, bool isFromCreate = false) : base(ptr, false)
        {
            m_wgPageZoneGraphic = new WGPageZoneGraphic(ptr, isFromCreate);
        }

        public override void Dispose()
        {
            m_wgPageZoneGraphic.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
