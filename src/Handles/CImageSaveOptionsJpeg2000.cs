/*
 * The handle holds nothing but its glue object: the constructor passes the pointer and creation
 * flag straight to it, and GetPointer and Dispose both delegate there.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptionsJpeg2000: handle on the engine's CImageSaveOptionsJpeg2000 object, through its glue WGImageSaveOptionsJpeg2000.
    /// </summary>
    public class CImageSaveOptionsJpeg2000 : CIDRSObj
    {
        internal WGImageSaveOptionsJpeg2000 m_wgInstance;

        internal CImageSaveOptionsJpeg2000(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptionsJpeg2000(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // This runs after the glue is released, so the runtime will not finalize this handle
            // afterwards.
            GC.SuppressFinalize(this);
        }
    }
}
