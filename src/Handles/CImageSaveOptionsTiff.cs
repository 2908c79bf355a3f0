/*
 * The pointer and creation flag pass into a glue object at construction; GetPointer asks the glue
 * for the pointer and Dispose disposes the glue.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptionsTiff: handle on the engine's CImageSaveOptionsTiff object, through its glue WGImageSaveOptionsTiff.
    /// </summary>
    public class CImageSaveOptionsTiff : CIDRSObj
    {
        internal WGImageSaveOptionsTiff m_wgInstance;

        internal CImageSaveOptionsTiff(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptionsTiff(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // This follows the glue release, so finalization is skipped for this handle from then
            // on.
            GC.SuppressFinalize(this);
        }
    }
}
