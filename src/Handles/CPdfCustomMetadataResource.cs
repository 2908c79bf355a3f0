/*
 * Pairs one WGPdfCustomMetadataResource with the wrapper for its whole life; GetPointer and
 * Dispose go straight to it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfCustomMetadataResource: handle on the engine's CPdfCustomMetadataResource object, through its glue WGPdfCustomMetadataResource.
    /// </summary>
    public class CPdfCustomMetadataResource : CIDRSObj
    {
        internal WGPdfCustomMetadataResource m_wgInstance;

        internal CPdfCustomMetadataResource(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPdfCustomMetadataResource(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// Disposes the glue first, then suppresses finalization of this wrapper, because its only
        /// field has been released by then.
        /// </summary>
        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
