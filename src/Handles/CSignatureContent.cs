using System;

namespace IDRSNET
{
    /// <summary>
    /// CSignatureContent: handle on the engine's CSignatureContent object, which the glue only hands on.
    /// </summary>
    public class CSignatureContent : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CSignatureContent(IntPtr ptr, bool isFromCreate = false)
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
