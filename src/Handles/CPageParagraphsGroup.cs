/*
 * Forwards everything to a glue object built in the constructor from the pointer and creation
 * flag; the pointer is fetched from it and released by disposing it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageParagraphsGroup: handle on the engine's CPageParagraphsGroup object, through its glue WGPageParagraphsGroup.
    /// </summary>
    public class CPageParagraphsGroup : CIDRSObj
    {
        internal WGPageParagraphsGroup m_wgInstance;

        internal CPageParagraphsGroup(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageParagraphsGroup(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            // The glue goes first, and only then is finalization suppressed for the handle.
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
