using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyle: handle on the engine's CPageStyle object, through its glue WGPageStyle.
    /// </summary>
    public class CPageStyle : CIDRSObj
    {
        internal WGPageStyle m_wgInstance;

        internal CPageStyle(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyle(ptr, isFromCreate);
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
