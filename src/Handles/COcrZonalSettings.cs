using System;

namespace IDRSNET
{
    /// <summary>
    /// COcrZonalSettings: handle on the engine's COcrZonalSettings object, through its glue WGOcrZonalSettings.
    /// </summary>
    public class COcrZonalSettings : CIDRSObj
    {
        internal WGOcrZonalSettings m_wgInstance;

        internal COcrZonalSettings(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGOcrZonalSettings(ptr, isFromCreate);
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
