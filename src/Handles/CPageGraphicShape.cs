using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageGraphicShape: handle on the engine's CPageGraphicShape object, through its glue WGPageGraphicShape.
    /// </summary>
    public class CPageGraphicShape : CIDRSObj
    {
        internal WGPageGraphicShape m_wgInstance;

        internal CPageGraphicShape(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageGraphicShape(ptr, isFromCreate);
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
