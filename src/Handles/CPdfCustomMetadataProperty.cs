/*
 * Keeps no other state: construction, GetPointer and Dispose each forward to one
 * WGPdfCustomMetadataProperty built from the engine pointer.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfCustomMetadataProperty: handle on the engine's CPdfCustomMetadataProperty object, through its glue WGPdfCustomMetadataProperty.
    /// </summary>
    public class CPdfCustomMetadataProperty : CIDRSObj
    {
        internal WGPdfCustomMetadataProperty m_wgInstance;

        internal CPdfCustomMetadataProperty(IntPtr ptr, bool isFromCreate = false)
        {
            // The isFromCreate flag goes to the glue unchanged; the wrapper never reads it.
            m_wgInstance = new WGPdfCustomMetadataProperty(ptr, isFromCreate);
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
