/*
 * The constructor is the only place the glue object is made; from then on GetPointer returns the
 * glue's pointer and Dispose disposes the glue.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleParagraphList: handle on the engine's CPageStyleParagraphList object, through its glue WGPageStyleParagraphList.
    /// </summary>
    public class CPageStyleParagraphList : CIDRSObj
    {
        internal WGPageStyleParagraphList m_wgInstance;

        /// <summary>
        /// The pointer and creation flag are handed to the glue exactly as they arrive.
        /// </summary>
        internal CPageStyleParagraphList(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleParagraphList(ptr, isFromCreate);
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
