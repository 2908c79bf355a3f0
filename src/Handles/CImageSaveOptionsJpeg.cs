/*
 * Each call forwards to the glue object created in the constructor, which receives the pointer and
 * creation flag unchanged and supplies the pointer back.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptionsJpeg: handle on the engine's CImageSaveOptionsJpeg object, through its glue WGImageSaveOptionsJpeg.
    /// </summary>
    public class CImageSaveOptionsJpeg : CIDRSObj
    {
        internal WGImageSaveOptionsJpeg m_wgInstance;

        internal CImageSaveOptionsJpeg(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptionsJpeg(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // Suppressing finalization once the glue is disposed keeps the runtime from finalizing
            // this handle later.
            GC.SuppressFinalize(this);
        }
    }
}
