using System;

namespace IDRSNET
{
    /// <summary>
    /// COcrContext: handle on the engine's COcrContext object, through its glue WGOcrContext.
    /// </summary>
    public class COcrContext : CIDRSObj
    {
        internal WGOcrContext m_wgInstance;

        internal COcrContext(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGOcrContext(ptr, isFromCreate);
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
