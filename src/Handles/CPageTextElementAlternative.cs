/*
 * Holds its native reference only through a glue object made in the constructor from the pointer
 * and creation flag; GetPointer and Dispose both forward to that glue.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageTextElementAlternative: handle on the engine's CPageTextElementAlternative object, through its glue WGPageTextElementAlternative.
    /// </summary>
    public class CPageTextElementAlternative : CIDRSObj
    {
        internal WGPageTextElementAlternative m_wgInstance;

        internal CPageTextElementAlternative(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageTextElementAlternative(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // This follows the glue's disposal, so that finalization no longer runs for this
            // handle.
            GC.SuppressFinalize(this);
        }
    }
}
