using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleWord: handle on the engine's CPageStyleWord object, through its glue WGPageStyleWord.
    /// </summary>
    public class CPageStyleWord : CIDRSObj
    {
        internal WGPageStyleWord m_wgInstance;

        internal CPageStyleWord(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleWord(ptr, isFromCreate);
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
