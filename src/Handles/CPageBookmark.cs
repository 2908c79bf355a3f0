using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageBookmark: handle on the engine's CPageBookmark object, which the glue only hands on.
    /// </summary>
    public class CPageBookmark : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CPageBookmark(IntPtr ptr, bool isFromCreate = false)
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
