using System;

namespace IDRSNET
{
    /// <summary>
    /// CDocumentMetadata: handle on the engine's CDocumentMetadata object, through its glue WGDocumentMetadata.
    /// </summary>
    public class CDocumentMetadata : CIDRSObj
    {
        internal WGDocumentMetadata m_wgInstance;

        internal CDocumentMetadata(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDocumentMetadata(ptr, isFromCreate);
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
