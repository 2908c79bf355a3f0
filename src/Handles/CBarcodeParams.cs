using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeParams: handle on the engine's CBarcodeParams object, through its glue WGBarcodeParams.
    /// </summary>
    public class CBarcodeParams : CIDRSObj
    {
        internal WGBarcodeParams m_wgInstance;

        internal CBarcodeParams(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeParams(ptr, isFromCreate);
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
