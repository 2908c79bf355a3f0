using System;

namespace IDRSNET
{
    /// <summary>
    /// CDigitalSignature: handle on the engine's CDigitalSignature object, through its glue WGDigitalSignature.
    /// </summary>
    public class CDigitalSignature : CIDRSObj
    {
        internal WGDigitalSignature m_wgInstance;

        internal CDigitalSignature(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDigitalSignature(ptr, isFromCreate);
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
