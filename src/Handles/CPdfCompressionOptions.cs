/*
 * Holds no state beyond the glue object: construction, pointer lookup and disposal all forward to
 * WGPdfCompressionOptions.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfCompressionOptions: handle on the engine's CPdfCompressionOptions object, through its glue WGPdfCompressionOptions.
    /// </summary>
    public class CPdfCompressionOptions : CIDRSObj
    {
        internal WGPdfCompressionOptions m_wgInstance;

        internal CPdfCompressionOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPdfCompressionOptions(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // Runs after the glue is disposed, so the runtime skips finalizing this wrapper.
            GC.SuppressFinalize(this);
        }
    }
}
