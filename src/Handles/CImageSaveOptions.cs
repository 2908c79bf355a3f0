using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageSaveOptions: handle on the engine's CImageSaveOptions object, through its glue WGImageSaveOptions.
    /// </summary>
    public class CImageSaveOptions : CIDRSObj
    {
        internal WGImageSaveOptions m_wgInstance;

        internal CImageSaveOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageSaveOptions(ptr, isFromCreate);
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
