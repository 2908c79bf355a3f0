using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageZone: handle on the engine's CPageZone object, through its glue WGPageZone.
    /// </summary>
    public class CPageZone : CIDRSObj
    {
        internal WGPageZone m_wgInstance;

        internal CPageZone(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageZone(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// The kind of the zone: text, table or graphic.
        /// </summary>
        public ZoneType ZoneType
        {
            get { return m_wgInstance.GetZoneType(); }
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
