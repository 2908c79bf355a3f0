using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcode: handle on the engine's CBarcode object, through its glue WGBarcode.
    /// </summary>
    public class CBarcode : CIDRSObj
    {
        internal WGBarcode m_wgInstance;

        internal CBarcode(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcode(ptr, isFromCreate);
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
