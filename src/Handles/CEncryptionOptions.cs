using System;

namespace IDRSNET
{
    /// <summary>
    /// CEncryptionOptions: handle on the engine's CEncryptionOptions object, through its glue WGEncryptionOptions.
    /// </summary>
    public class CEncryptionOptions : CIDRSObj
    {
        internal WGEncryptionOptions m_wgInstance;

        internal CEncryptionOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGEncryptionOptions(ptr, isFromCreate);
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
