/*
 * Wraps an engine pointer in a WGImagePluginCapabilities and returns the glue object's pointer
 * through GetPointer for engine calls that take this handle.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImagePluginCapabilities: handle on the engine's CImagePluginCapabilities object, through its glue WGImagePluginCapabilities.
    /// </summary>
    public class CImagePluginCapabilities : CIDRSObj
    {
        internal WGImagePluginCapabilities m_wgInstance;

        internal CImagePluginCapabilities(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImagePluginCapabilities(ptr, isFromCreate);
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
