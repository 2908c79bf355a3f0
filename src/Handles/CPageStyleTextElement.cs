/*
 * Keeps a single glue object created from the pointer and creation flag; pointer lookups are
 * answered by it and Dispose hands the release to it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageStyleTextElement: handle on the engine's CPageStyleTextElement object, through its glue WGPageStyleTextElement.
    /// </summary>
    public class CPageStyleTextElement : CIDRSObj
    {
        internal WGPageStyleTextElement m_wgInstance;

        internal CPageStyleTextElement(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageStyleTextElement(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            // The pointer is read from the glue on each call, since this class keeps no copy.
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
