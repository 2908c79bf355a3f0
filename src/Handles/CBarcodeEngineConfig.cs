/*
 * Wraps an engine pointer in a WGBarcodeEngineConfig and hands that glue object's pointer back
 * through GetPointer when other calls pass this handle to the engine.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CBarcodeEngineConfig: handle on the engine's CBarcodeEngineConfig object, through its glue WGBarcodeEngineConfig.
    /// </summary>
    public class CBarcodeEngineConfig : CIDRSObj
    {
        internal WGBarcodeEngineConfig m_wgInstance;

        internal CBarcodeEngineConfig(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeEngineConfig(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// Disposes the glue object and stops the garbage collector from running a finalizer for
        /// this handle.
        /// </summary>
        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
