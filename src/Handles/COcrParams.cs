using System;

namespace IDRSNET
{
    /// <summary>
    /// COcrParams: handle on the engine's COcrParams object, through its glue WGOcrParams.
    /// </summary>
    public class COcrParams : CIDRSObj
    {
        internal WGOcrParams m_wgInstance;

        internal COcrParams(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGOcrParams(ptr, isFromCreate);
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
