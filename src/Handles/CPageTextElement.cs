using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageTextElement: handle on the engine's CPageTextElement object, through its glue WGPageTextElement.
    /// </summary>
    public class CPageTextElement : CIDRSObj
    {
        internal WGPageTextElement m_wgInstance;

        internal CPageTextElement(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageTextElement(ptr, isFromCreate);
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
