using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleParagraph: handle on the engine's CPageStyleParagraph object, through its glue WGPageStyleParagraph.
    /// </summary>
    public class CPageStyleParagraph : CIDRSObj
    {
        internal WGPageStyleParagraph m_wgInstance;

        internal CPageStyleParagraph(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleParagraph(ptr, isFromCreate);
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
