using System;

namespace IDRSNET
{
    /// <summary>
    /// CMetadataInfo: handle on the engine's CMetadataInfo object, through its glue WGMetadataInfo.
    /// </summary>
    public class CMetadataInfo : CIDRSObj
    {
        internal WGMetadataInfo m_wgInstance;

        internal CMetadataInfo(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGMetadataInfo(ptr, isFromCreate);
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
