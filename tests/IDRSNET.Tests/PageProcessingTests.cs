/*
 * Runs page processing with zonal and whole-page OCR params and checks the zones it puts on the
 * page, the progress it reports and how it reacts to the abort flag. ZonalParams wraps one context
 * and one zone description into zonal params that the caller disposes. Zones copies the first
 * section's zones out of the page content into a list for Assert.Single and Assert.Empty.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class PageProcessingTests
    {
        [Fact]
        public void ProcessingGivesThePageItsZonesReportsProgressAndHonoursAbort()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CPage page = Engine.LoadPage(idrs, 200, 100);
            using COcrContext context = new COcrContext(new WGOcrContext(IntPtr.Zero).Create(new[] { Language.English, Language.French }), true);
            using CPolygon area = new CPolygon(new WGPolygon(IntPtr.Zero).Create(new CIDRSRect { Left = 10, Top = 20, Right = 110, Bottom = 60 }), true);
            using COcrZoneDescription zone = new COcrZoneDescription(new WGOcrZoneDescription(IntPtr.Zero).Create(ZoneType.Text, area), true);
            using WGOcrZonalParams zonal = ZonalParams(context, zone);

            using WGPageProcessing processing = new WGPageProcessing(IntPtr.Zero);
            processing.Create(idrs);
            // The zonal params are passed as a COcrParams over the same pointer; GetOcrParams
            // later reports their type as Zonal.
            processing.SetOcrParams(new COcrParams(zonal.GetPointer()));
            processing.SetRunPageAnalysis(true);
            ProgressRecorder progress = new ProgressRecorder();
            processing.SetProgressCallback(progress);
            // With page analysis switched on, this run is expected to report 0, 50 and 100.
            processing.ProcessPage(page);

            Assert.Equal(new uint[] { 0, 50, 100 }, progress.Percentages);
            CPageZone found = Assert.Single(Zones(page));
            Assert.IsType<CPageZoneText>(found);
            using CPolygon bounds = found.m_wgInstance.GetBoundingPolygon();
            // The single text zone keeps the right edge 110 of the rectangle described for it.
            Assert.Equal(110, bounds.m_wgInstance.GetBoundingBox().Right);
            Assert.Equal(RecognitionType.Zonal, processing.GetOcrParams().m_wgInstance.GetType());
            using COcrContext kept = zonal.GetZonalSettings()[0].m_wgInstance.GetContext();
            Assert.Equal(2, kept.m_wgInstance.GetLanguages().Count);
            Assert.Equal(Language.French, kept.m_wgInstance.GetLanguages()[1]);

            // The same recorder now asks to abort: the run throws and only the 0 report is
            // recorded, so the flag is read after that first report.
            progress.Abort = true;
            progress.Percentages.Clear();
            Assert.Throws<CIDRSException>(() => processing.ProcessPage(page));
            Assert.Equal(new uint[] { 0 }, progress.Percentages);
        }

        [Fact]
        public void PageParamsNeedAContextAndZonesKeepTheKindOfTheirDescription()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Engine.NewImage(idrs, 200, 100, ColorMode.Greyscale);
            using CPage page = new CPage(new WGPage(IntPtr.Zero).Create(image), true);
            using COcrContext context = new COcrContext(new WGOcrContext(IntPtr.Zero).Create(Language.English), true);
            using WGPageProcessing processing = new WGPageProcessing(IntPtr.Zero);
            processing.Create(idrs);

            using WGOcrPageParams whole = new WGOcrPageParams(IntPtr.Zero);
            whole.Create();
            processing.SetOcrParams(new COcrParams(whole.GetPointer()));
            // Page params without a context are refused; once SetContext is called, the same call
            // succeeds and adds no zones.
            Assert.Throws<CIDRSException>(() => processing.ProcessPage(page));
            whole.SetContext(context);
            processing.ProcessPage(page);
            Assert.Empty(Zones(page));

            using COcrZoneDescription graphic = new COcrZoneDescription(new WGOcrZoneDescription(IntPtr.Zero).Create(ZoneType.Graphic, new CIDRSRect { Left = 5, Top = 5, Right = 50, Bottom = 40 }), true);
            using WGOcrZonalParams zonal = ZonalParams(context, graphic);
            processing.SetOcrParams(new COcrParams(zonal.GetPointer()));
            // A graphic zone description yields one zone of kind Graphic whose box keeps the
            // bottom edge 40 of the described rectangle.
            processing.ProcessPage(page);
            CPageZone found = Assert.Single(Zones(page));
            Assert.Equal(ZoneType.Graphic, found.ZoneType);
            using CPolygon bounds = found.m_wgInstance.GetBoundingPolygon();
            Assert.Equal(40, bounds.m_wgInstance.GetBoundingBox().Bottom);
        }

        /// <summary>
        /// Creates one zonal setting holding the context and the zone, adds it to new zonal params
        /// and returns them for the caller to dispose.
        /// </summary>
        private static WGOcrZonalParams ZonalParams(COcrContext context, COcrZoneDescription zone)
        {
            COcrZonalSettings settings = new COcrZonalSettings(new WGOcrZonalSettings(IntPtr.Zero).Create(), true);
            settings.m_wgInstance.SetContext(context);
            settings.m_wgInstance.GetZones().Add(zone);
            WGOcrZonalParams zonal = new WGOcrZonalParams(IntPtr.Zero);
            zonal.Create();
            zonal.GetZonalSettings().Add(settings);
            return zonal;
        }

        /// <summary>
        /// Reads only the first section; the content is disposed on return, after its zones have
        /// been copied into the list.
        /// </summary>
        private static List<CPageZone> Zones(CPage page)
        {
            using CPageContent content = page.m_wgInstance.GetPageContent();
            CIDRSObjArray<CPageZone> zones = content.m_wgInstance.GetSections()[0].m_wgInstance.GetZones();
            return Enumerable.Range(0, zones.Count).Select(i => zones[i]).ToList();
        }
    }
}
