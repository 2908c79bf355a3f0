/*
 * Wraps an engine pointer in a WGBarcodeValidationCriteria, and GetPointer returns the glue
 * object's pointer whenever this handle is passed back into the engine.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeValidationCriteria: handle on the engine's CBarcodeValidationCriteria object, through its glue WGBarcodeValidationCriteria.
    /// </summary>
    public class CBarcodeValidationCriteria : CIDRSObj
    {
        internal WGBarcodeValidationCriteria m_wgInstance;

        internal CBarcodeValidationCriteria(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeValidationCriteria(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// Disposes the glue object, then suppresses finalization of this handle.
        /// </summary>
        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
