using System;

namespace IDRSNET
{
    /// <summary>
    /// CIDRS: handle on the engine's CIDRS object, through its glue WGIDRS.
    /// </summary>
    public class CIDRS : CIDRSObj
    {
        internal WGIDRS m_wgInstance;

        internal CIDRS(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGIDRS(ptr, isFromCreate);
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
