using System;

namespace IDRSNET
{
    /// <summary>
    /// COutputParams: handle on the engine's COutputParams object, through its glue WGOutputParams.
    /// </summary>
    public class COutputParams : CIDRSObj
    {
        internal WGOutputParams m_wgInstance;

        internal COutputParams(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGOutputParams(ptr, isFromCreate);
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
