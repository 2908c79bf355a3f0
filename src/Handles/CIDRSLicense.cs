using System;

namespace IDRSNET
{
    /// <summary>
    /// CIDRSLicense: handle on the engine's CIDRSLicense object, through its glue WGIDRSLicense.
    /// </summary>
    public class CIDRSLicense : CIDRSObj
    {
        internal WGIDRSLicense m_wgInstance;

        internal CIDRSLicense(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGIDRSLicense(ptr, isFromCreate);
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
