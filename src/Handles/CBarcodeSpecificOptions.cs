/*
 * Wraps an engine pointer in a WGBarcodeSpecificOptions, and GetPointer returns the glue object's
 * pointer whenever this handle is passed back to the engine.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeSpecificOptions: handle on the engine's CBarcodeSpecificOptions object, through its glue WGBarcodeSpecificOptions.
    /// </summary>
    public class CBarcodeSpecificOptions : CIDRSObj
    {
        internal WGBarcodeSpecificOptions m_wgInstance;

        /// <summary>
        /// isFromCreate is handed unchanged to the glue object.
        /// </summary>
        internal CBarcodeSpecificOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeSpecificOptions(ptr, isFromCreate);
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
