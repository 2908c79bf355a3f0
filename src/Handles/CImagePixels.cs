using System;

namespace IDRSNET
{
    /// <summary>
    /// CImagePixels: handle on the engine's CImagePixels object, through its glue WGImagePixels.
    /// </summary>
    public class CImagePixels : CIDRSObj
    {
        internal WGImagePixels m_wgInstance;

        internal CImagePixels(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImagePixels(ptr, isFromCreate);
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
