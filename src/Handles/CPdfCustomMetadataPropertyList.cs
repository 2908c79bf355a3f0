/*
 * Construction, pointer lookup and disposal go through the single WGPdfCustomMetadataPropertyList
 * field, so callers reach the engine pointer only through that glue.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfCustomMetadataPropertyList: handle on the engine's CPdfCustomMetadataPropertyList object, through its glue WGPdfCustomMetadataPropertyList.
    /// </summary>
    public class CPdfCustomMetadataPropertyList : CIDRSObj
    {
        internal WGPdfCustomMetadataPropertyList m_wgInstance;

        internal CPdfCustomMetadataPropertyList(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPdfCustomMetadataPropertyList(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            // Asks the glue for the pointer on each call rather than keeping a copy here.
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
