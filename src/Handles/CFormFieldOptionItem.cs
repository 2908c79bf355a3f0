/*
 * Wraps an engine pointer in a WGFormFieldOptionItem and returns the glue object's pointer through
 * GetPointer for engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormFieldOptionItem: handle on the engine's CFormFieldOptionItem object, through its glue WGFormFieldOptionItem.
    /// </summary>
    public class CFormFieldOptionItem : CIDRSObj
    {
        internal WGFormFieldOptionItem m_wgInstance;

        internal CFormFieldOptionItem(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFormFieldOptionItem(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// Disposes the glue object and suppresses finalization of this handle.
        /// </summary>
        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
