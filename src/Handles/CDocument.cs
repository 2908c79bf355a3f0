using System;

namespace IDRSNET
{
    /// <summary>
    /// CDocument: handle on the engine's CDocument object, through its glue WGDocument.
    /// </summary>
    public class CDocument : CIDRSObj
    {
        internal WGDocument m_wgInstance;

        internal CDocument(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDocument(ptr, isFromCreate);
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
