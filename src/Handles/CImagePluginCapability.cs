/*
 * Builds one glue object from the pointer and creation flag; pointer lookups and release both go
 * through it instead of a stored pointer.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CImagePluginCapability: handle on the engine's CImagePluginCapability object, through its glue WGImagePluginCapability.
    /// </summary>
    public class CImagePluginCapability : CIDRSObj
    {
        internal WGImagePluginCapability m_wgInstance;

        internal CImagePluginCapability(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGImagePluginCapability(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            // The glue is released first and finalization is suppressed afterwards, so the runtime
            // skips finalizing this handle.
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
