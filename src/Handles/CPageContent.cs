using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageContent: handle on the engine's CPageContent object, through its glue WGPageContent.
    /// </summary>
    public class CPageContent : CIDRSObj
    {
        internal WGPageContent m_wgInstance;

        internal CPageContent(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageContent(ptr, isFromCreate);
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
