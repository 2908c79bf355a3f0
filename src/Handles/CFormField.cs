using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormField: handle on the engine's CFormField object, which the glue only hands on.
    /// </summary>
    public class CFormField : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CFormField(IntPtr ptr, bool isFromCreate = false)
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
