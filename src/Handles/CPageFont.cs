using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageFont: handle on the engine's CPageFont object, through its glue WGPageFont.
    /// </summary>
    public class CPageFont : CIDRSObj
    {
        internal WGPageFont m_wgInstance;

        internal CPageFont(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageFont(ptr, isFromCreate);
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
