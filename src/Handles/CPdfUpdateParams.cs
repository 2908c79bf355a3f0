using System;

namespace IDRSNET
{
    /// <summary>
    /// CPdfUpdateParams: handle on the engine's CPdfUpdateParams object, through its glue WGPdfUpdateParams.
    /// </summary>
    public class CPdfUpdateParams : CIDRSObj
    {
        internal WGPdfUpdateParams m_wgInstance;

        internal CPdfUpdateParams(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPdfUpdateParams(ptr, isFromCreate);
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
