/*
 * Wraps an engine pointer in a WGFormRadioButtonField and returns the glue object's pointer
 * through GetPointer for engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CFormRadioButtonField: handle on the engine's CFormRadioButtonField object, through its glue WGFormRadioButtonField.
    /// </summary>
    public class CFormRadioButtonField : CIDRSObj
    {
        internal WGFormRadioButtonField m_wgInstance;

        internal CFormRadioButtonField(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFormRadioButtonField(ptr, isFromCreate);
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
