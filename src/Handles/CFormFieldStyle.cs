using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormFieldStyle: handle on the engine's CFormFieldStyle object, through its glue WGFormFieldStyle.
    /// </summary>
    public class CFormFieldStyle : CIDRSObj
    {
        internal WGFormFieldStyle m_wgInstance;

        internal CFormFieldStyle(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFormFieldStyle(ptr, isFromCreate);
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
