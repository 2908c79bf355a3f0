using System;

namespace IDRSNET
{
    /// <summary>
    /// CAttachment: handle on the engine's CAttachment object, through its glue WGAttachment.
    /// </summary>
    public class CAttachment : CIDRSObj
    {
        internal WGAttachment m_wgInstance;

        internal CAttachment(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGAttachment(ptr, isFromCreate);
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
