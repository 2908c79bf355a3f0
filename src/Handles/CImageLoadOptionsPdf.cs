/*
 * Wraps an engine pointer in a WGImageLoadOptionsPdf and returns the glue object's pointer through
 * GetPointer for engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageLoadOptionsPdf: handle on the engine's CImageLoadOptionsPdf object, through its glue WGImageLoadOptionsPdf.
    /// </summary>
    public class CImageLoadOptionsPdf : CIDRSObj
    {
        internal WGImageLoadOptionsPdf m_wgInstance;

        internal CImageLoadOptionsPdf(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageLoadOptionsPdf(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// Disposes the glue object and suppresses finalization of this handle.
        /// </summary>
        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
