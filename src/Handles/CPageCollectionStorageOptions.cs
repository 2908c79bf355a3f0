using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageCollectionStorageOptions: handle on the engine's CPageCollectionStorageOptions object, which the glue only hands on.
    /// </summary>
    public class CPageCollectionStorageOptions : CIDRSObj
    {
        private IntPtr m_classPointer;

        internal CPageCollectionStorageOptions(IntPtr ptr, bool isFromCreate = false)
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
