/*
 * A glue object, created once from the incoming pointer and creation flag, serves every pointer
 * request and is the only thing Dispose releases.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptionsPng: handle on the engine's CImageSaveOptionsPng object, through its glue WGImageSaveOptionsPng.
    /// </summary>
    public class CImageSaveOptionsPng : CIDRSObj
    {
        internal WGImageSaveOptionsPng m_wgInstance;

        internal CImageSaveOptionsPng(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptionsPng(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            // The pointer comes from the glue, so this class never keeps a copy of its own.
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
