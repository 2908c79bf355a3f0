using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageSizeOptions: handle on the engine's CPageSizeOptions object, through its glue WGPageSizeOptions.
    /// </summary>
    public class CPageSizeOptions : CIDRSObj
    {
        internal WGPageSizeOptions m_wgInstance;

        internal CPageSizeOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageSizeOptions(ptr, isFromCreate);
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
