/*
 * Checks that page analysis reports progress through a callback and, on the loaded page, returns
 * rotation 0 with zero confidence, no languages and no skew, while keeping the orientations and
 * languages it was given. ProgressRecorder is shared with the processing tests: the engine appends
 * each reported percentage to Percentages and polls Abort through GetAbortFlag.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class PageAnalysisTests
    {
        [Fact]
        public void AnalysisOfAPageReportsItsProgressAndFindsNoLanguageOrSkew()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CPage page = Engine.LoadPage(idrs, 40, 30);
            using CPageAnalysisParams choices = new CPageAnalysisParams(new WGPageAnalysisParams(IntPtr.Zero).Create(), true);
            choices.m_wgInstance.SetDetectOrientation(true);
            choices.m_wgInstance.GetOrientations().Add(PageOrientation.Rotation90);
            choices.m_wgInstance.SetDetectLanguage(true);
            choices.m_wgInstance.GetAllowedLanguages().Add(Language.French);

            using WGPageAnalysis analysis = new WGPageAnalysis(IntPtr.Zero);
            analysis.Create(idrs, choices);
            ProgressRecorder progress = new ProgressRecorder();
            // The recorder has to be set before AnalyzePage so that the 0 and 100 reports of that
            // single call land in Percentages.
            analysis.SetProgressCallback(progress);
            using CPageAnalysisResult result = analysis.AnalyzePage(page, true);
            Assert.Equal(new uint[] { 0, 100 }, progress.Percentages);
            Assert.Equal(PageOrientation.Rotation0, result.m_wgInstance.GetPageOrientation());
            Assert.Equal(0u, result.m_wgInstance.GetPageOrientationConfidence());
            Assert.Equal(0, result.m_wgInstance.GetLanguages().Count);
            Assert.Equal(0.0, result.m_wgInstance.GetSkew().SkewAngle);
            using CPageAnalysisParams kept = analysis.GetPageAnalysisParams();
            Assert.Equal(Language.French, kept.m_wgInstance.GetAllowedLanguages()[0]);
            Assert.Equal(PageOrientation.Rotation90, kept.m_wgInstance.GetOrientations()[0]);

            Assert.Throws<CIDRSException>(() => analysis.AnalyzePage(null, false));
        }
    }

    /// <summary>Records the percentages that the engine reports, and answers its abort flag.</summary>
    internal class ProgressRecorder : IProgressPageProcessing
    {
        internal readonly List<uint> Percentages = new List<uint>();
        /// <summary>
        /// A test sets this to true to stop the next run; PageProcessingTests then expects only the
        /// 0 report to be recorded.
        /// </summary>
        internal bool Abort;

        public void OnPercentageUpdate(uint uiPercent)
        {
            Percentages.Add(uiPercent);
        }

        public bool GetAbortFlag()
        {
            return Abort;
        }
    }
}
