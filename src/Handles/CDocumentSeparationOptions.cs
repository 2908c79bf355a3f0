/*
 * Wraps an engine pointer in a WGDocumentSeparationOptions, and GetPointer returns the glue
 * object's pointer whenever this handle is passed back to the engine.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CDocumentSeparationOptions: handle on the engine's CDocumentSeparationOptions object, through its glue WGDocumentSeparationOptions.
    /// </summary>
    public class CDocumentSeparationOptions : CIDRSObj
    {
        internal WGDocumentSeparationOptions m_wgInstance;

        internal CDocumentSeparationOptions(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDocumentSeparationOptions(ptr, isFromCreate);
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
