using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageTextLine: handle on the engine's CPageTextLine object, through its glue WGPageTextLine.
    /// </summary>
    public class CPageTextLine : CIDRSObj
    {
        internal WGPageTextLine m_wgInstance;

        internal CPageTextLine(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageTextLine(ptr, isFromCreate);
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
