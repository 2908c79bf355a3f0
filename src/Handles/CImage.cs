using System;

namespace IDRSNET
{
    /// <summary>
    /// CImage: handle on the engine's CImage object, through its glue WGImage.
    /// </summary>
    public class CImage : CIDRSObj
    {
        internal WGImage m_wgInstance;

        internal CImage(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImage(ptr, isFromCreate);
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
