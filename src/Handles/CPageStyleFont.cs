using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleFont: handle on the engine's CPageStyleFont object, through its glue WGPageStyleFont.
    /// </summary>
    public class CPageStyleFont : CIDRSObj
    {
        internal WGPageStyleFont m_wgInstance;

        internal CPageStyleFont(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleFont(ptr, isFromCreate);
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
