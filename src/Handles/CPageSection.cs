using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageSection: handle on the engine's CPageSection object, through its glue WGPageSection.
    /// </summary>
    public class CPageSection : CIDRSObj
    {
        internal WGPageSection m_wgInstance;

        internal CPageSection(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageSection(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
