using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageTableCell: handle on the engine's CPageTableCell object, through its glue WGPageTableCell.
    /// </summary>
    public class CPageTableCell : CIDRSObj
    {
        internal WGPageTableCell m_wgInstance;

        internal CPageTableCell(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageTableCell(ptr, isFromCreate);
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
