using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeContext: handle on the engine's CBarcodeContext object, through its glue WGBarcodeContext.
    /// </summary>
    public class CBarcodeContext : CIDRSObj
    {
        internal WGBarcodeContext m_wgInstance;

        internal CBarcodeContext(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeContext(ptr, isFromCreate);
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
