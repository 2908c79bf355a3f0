using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfCustomMetadata: handle on the engine's CPdfCustomMetadata object, through its glue WGPdfCustomMetadata.
    /// </summary>
    public class CPdfCustomMetadata : CIDRSObj
    {
        internal WGPdfCustomMetadata m_wgInstance;

        internal CPdfCustomMetadata(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPdfCustomMetadata(ptr, isFromCreate);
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
