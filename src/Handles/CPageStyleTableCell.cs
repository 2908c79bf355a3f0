using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleTableCell: handle on the engine's CPageStyleTableCell object, through its glue WGPageStyleTableCell.
    /// </summary>
    public class CPageStyleTableCell : CIDRSObj
    {
        internal WGPageStyleTableCell m_wgInstance;

        internal CPageStyleTableCell(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleTableCell(ptr, isFromCreate);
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
