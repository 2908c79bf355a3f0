using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageZoneTable: handle on a page zone of that kind, through its glue WGPageZoneTable; the handle owns the reference.
    /// </summary>
    public class CPageZoneTable : CPageZone
    {
        internal WGPageZoneTable m_wgPageZoneTable;

        internal CPageZoneTable(IntPtr ptr, bool isFromCreate = false) : base(ptr, false)
        {
            m_wgPageZoneTable = new WGPageZoneTable(ptr, isFromCreate);
        }

        public override void Dispose()
        {
            m_wgPageZoneTable.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
