using System;

namespace IDRSNET
{
    /// <summary>
    /// CPage: handle on the engine's CPage object, through its glue WGPage.
    /// </summary>
    public class CPage : CIDRSObj
    {
        internal WGPage m_wgInstance;

        internal CPage(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPage(ptr, isFromCreate);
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
