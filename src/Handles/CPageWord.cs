using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageWord: handle on the engine's CPageWord object, through its glue WGPageWord.
    /// </summary>
    public class CPageWord : CIDRSObj
    {
        internal WGPageWord m_wgInstance;

        internal CPageWord(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageWord(ptr, isFromCreate);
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
