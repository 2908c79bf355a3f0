using System;

namespace IDRSNET
{
    /// <summary>
    /// CPageAnalysisResult: handle on the engine's CPageAnalysisResult object, through its glue WGPageAnalysisResult.
    /// </summary>
    public class CPageAnalysisResult : CIDRSObj
    {
        internal WGPageAnalysisResult m_wgInstance;

        internal CPageAnalysisResult(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPageAnalysisResult(ptr, isFromCreate);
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
