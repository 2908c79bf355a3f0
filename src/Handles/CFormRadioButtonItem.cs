/*
 * Wraps an engine pointer in a WGFormRadioButtonItem and returns the glue object's pointer through
 * GetPointer for engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormRadioButtonItem: handle on the engine's CFormRadioButtonItem object, through its glue WGFormRadioButtonItem.
    /// </summary>
    public class CFormRadioButtonItem : CIDRSObj
    {
        internal WGFormRadioButtonItem m_wgInstance;

        internal CFormRadioButtonItem(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFormRadioButtonItem(ptr, isFromCreate);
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
