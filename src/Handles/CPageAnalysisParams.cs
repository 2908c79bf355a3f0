using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageAnalysisParams: handle on the engine's CPageAnalysisParams object, through its glue WGPageAnalysisParams.
    /// </summary>
    public class CPageAnalysisParams : CIDRSObj
    {
        internal WGPageAnalysisParams m_wgInstance;

        internal CPageAnalysisParams(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageAnalysisParams(ptr, isFromCreate);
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
