using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageMetadata: handle on the engine's CPageMetadata object, through its glue WGPageMetadata.
    /// </summary>
    public class CPageMetadata : CIDRSObj
    {
        internal WGPageMetadata m_wgInstance;

        internal CPageMetadata(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageMetadata(ptr, isFromCreate);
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
