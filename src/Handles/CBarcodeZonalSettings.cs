/*
 * Wraps an engine pointer in a WGBarcodeZonalSettings and returns the glue object's pointer
 * through GetPointer for later engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeZonalSettings: handle on the engine's CBarcodeZonalSettings object, through its glue WGBarcodeZonalSettings.
    /// </summary>
    public class CBarcodeZonalSettings : CIDRSObj
    {
        internal WGBarcodeZonalSettings m_wgInstance;

        internal CBarcodeZonalSettings(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeZonalSettings(ptr, isFromCreate);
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
