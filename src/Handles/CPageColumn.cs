using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageColumn: handle on the engine's CPageColumn object, which the glue only hands on.
    /// </summary>
    public class CPageColumn : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CPageColumn(IntPtr ptr, bool isFromCreate = false)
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
