/*
 * Wraps the given pointer and creation flag in a glue object at construction; the handle then
 * reaches the pointer and its release only through that glue.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleTabulation: handle on the engine's CPageStyleTabulation object, through its glue WGPageStyleTabulation.
    /// </summary>
    public class CPageStyleTabulation : CIDRSObj
    {
        internal WGPageStyleTabulation m_wgInstance;

        internal CPageStyleTabulation(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleTabulation(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // After the glue is disposed, this call stops the runtime from finalizing the handle.
            GC.SuppressFinalize(this);
        }
    }
}
