using System;

namespace IDRSNET
{
    /// <summary>
    /// CBookmarksOptions: handle on the engine's CBookmarksOptions object, which the glue only hands on.
    /// </summary>
    public class CBookmarksOptions : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CBookmarksOptions(IntPtr ptr, bool isFromCreate = false)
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
