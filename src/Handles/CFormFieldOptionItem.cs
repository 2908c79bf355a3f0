using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormFieldOptionItem: handle on the engine's CFormFieldOptionItem object, which the glue only hands on.
    /// </summary>
    public class CFormFieldOptionItem : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CFormFieldOptionItem(IntPtr ptr, bool isFromCreate = false)
        {
            m_classPointer = ptr;
        }

        internal override IntPtr GetPointer()
        {
            return m_classPointer;
        }

        public override void Dispose()
        {
            m_classPointer = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }
    }
}
