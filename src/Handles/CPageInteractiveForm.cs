/*
 * One glue object, made from the incoming pointer and creation flag, carries the handle's state;
 * GetPointer reads from it and Dispose releases it.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageInteractiveForm: handle on the engine's CPageInteractiveForm object, through its glue WGPageInteractiveForm.
    /// </summary>
    public class CPageInteractiveForm : CIDRSObj
    {
        internal WGPageInteractiveForm m_wgInstance;

        internal CPageInteractiveForm(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageInteractiveForm(ptr, isFromCreate);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            // The runtime skips finalizing this handle once the glue has been disposed above.
            GC.SuppressFinalize(this);
        }
    }
}
