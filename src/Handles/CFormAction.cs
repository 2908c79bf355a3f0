using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormAction: handle on the engine's CFormAction object, through its glue WGFormAction.
    /// </summary>
    public class CFormAction : CIDRSObj
    {
        internal WGFormAction m_wgInstance;

        internal CFormAction(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFormAction(ptr, isFromCreate);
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
