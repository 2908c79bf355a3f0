using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageParagraph: handle on the engine's CPageParagraph object, through its glue WGPageParagraph.
    /// </summary>
    public class CPageParagraph : CIDRSObj
    {
        internal WGPageParagraph m_wgInstance;

        internal CPageParagraph(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageParagraph(ptr, isFromCreate);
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
