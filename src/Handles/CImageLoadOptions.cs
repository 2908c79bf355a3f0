using System;

namespace IDRSNET
{
    /// <summary>
    /// CImageLoadOptions: handle on the engine's CImageLoadOptions object, through its glue WGImageLoadOptions.
    /// </summary>
    public class CImageLoadOptions : CIDRSObj
    {
        internal WGImageLoadOptions m_wgInstance;

        internal CImageLoadOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImageLoadOptions(ptr, isFromCreate);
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
