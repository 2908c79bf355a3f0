using System;

namespace IDRSNET
{
    /// <summary>
    /// COcrZoneDescription: handle on the engine's COcrZoneDescription object, through its glue WGOcrZoneDescription.
    /// </summary>
    public class COcrZoneDescription : CIDRSObj
    {
        internal WGOcrZoneDescription m_wgInstance;

        internal COcrZoneDescription(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGOcrZoneDescription(ptr, isFromCreate);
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
