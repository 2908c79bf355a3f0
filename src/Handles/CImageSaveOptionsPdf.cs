/*
 * Delegates to one glue object made from the pointer and creation flag at construction; the
 * pointer is read back through it and released by disposing it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptionsPdf: handle on the engine's CImageSaveOptionsPdf object, through its glue WGImageSaveOptionsPdf.
    /// </summary>
    public class CImageSaveOptionsPdf : CIDRSObj
    {
        internal WGImageSaveOptionsPdf m_wgInstance;

        internal CImageSaveOptionsPdf(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptionsPdf(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // With the glue already disposed, the runtime is told not to finalize this handle.
            GC.SuppressFinalize(this);
        }
    }
}
