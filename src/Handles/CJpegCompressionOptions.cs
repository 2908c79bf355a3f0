/*
 * Stores no pointer itself: the constructor builds a glue object from the pointer and creation
 * flag, and later pointer lookups and disposal both forward to it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CJpegCompressionOptions: handle on the engine's CJpegCompressionOptions object, through its glue WGJpegCompressionOptions.
    /// </summary>
    public class CJpegCompressionOptions : CIDRSObj
    {
        internal WGJpegCompressionOptions m_wgInstance;

        internal CJpegCompressionOptions(IntPtr ptr, bool isFromCreate = false)
        {
            // The creation flag is passed along unchanged; this class does not read it itself.
            m_wgInstance = new WGJpegCompressionOptions(ptr, isFromCreate);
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
