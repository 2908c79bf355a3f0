using System;

namespace IDRSNET
{
    /// <summary>
    /// CDigitalCertificate: handle on the engine's CDigitalCertificate object, through its glue WGDigitalCertificate.
    /// </summary>
    public class CDigitalCertificate : CIDRSObj
    {
        internal WGDigitalCertificate m_wgInstance;

        internal CDigitalCertificate(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDigitalCertificate(ptr, isFromCreate);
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
