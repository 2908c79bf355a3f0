/*
 * Tests barcode detection with an engine supplied by the caller. BandEngine is registered
 * process-wide through Barcodes.Registered, and detections run over the 40 x 30 image from
 * Barcodes.NewBands. The tests check both the barcodes returned and the calls BandEngine recorded.
 * BandEngine turns each run of rows holding dark pixels into one barcode, so the three bands give
 * three readings per engine per detection. Calls is cleared on every CreateSession, so assertions
 * on it see only the latest session. Registration is global, so each test unregisters its engines
 * in a finally block before the next test runs.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class BarcodeTests
    {
        [Fact]
        public void CallerEngineIsRegisteredFoundRunInASessionAndUnregistered()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Barcodes.NewBands(idrs);
            // Defaults to Custom1, the identifier the assertions below look up.
            BandEngine engine = new BandEngine();
            Barcodes.Registered(engine, () =>
            {
                // Only this engine is registered here: Registered has just added it, and earlier
                // tests have unregistered theirs in their finally blocks.
                Assert.Equal(1u, WGBarcodeEngineManager.GetBarcodeEngineCount());
                Assert.Equal(BarcodeEngineIdentifier.Custom1, WGBarcodeEngineManager.GetAt(0).GetBarcodeEngineUniqueIdentifier());
                // Looking the engine up by identifier gives back an engine that reports that same
                // identifier.
                IBarcodeEngine found = WGBarcodeEngineManager.GetEngineByUniqueIdentifier(BarcodeEngineIdentifier.Custom1);
                Assert.Equal(BarcodeEngineIdentifier.Custom1, found.GetBarcodeEngineUniqueIdentifier());

                using CBarcodeContext context = new CBarcodeContext(new WGBarcodeContext().Create(BarcodeType.QrCode), true);
                // These settings reach the engine as the "Properties QrCode 2-40" call and the
                // MaximumPixelsHeight parameter. MinimumPixelsHeight, StopOnFirstResult and
                // Timeout stay at 0.
                context.m_wgInstance.SetMinimumSymbolsLength(2);
                context.m_wgInstance.SetMaximumSymbolsLength(40);
                context.m_wgInstance.SetMaximumPixelsHeight(20);
                using WGBarcodePageParams pageParams = new WGBarcodePageParams();
                pageParams.Create(context);
                // The bands are 8, 3 and 6 rows tall, all within the height limit of 20, and all
                // three come back.
                Assert.Equal(3, Barcodes.Detect(idrs, new CBarcodeParams(pageParams.GetPointer()), image).Count);
                // Traced order: the session opens, the one type is enabled, its length limits are
                // set, four session parameters follow, one full-page image is processed, and the
                // session closes.
                Assert.Equal(new[] { "CreateSession", "Enable QrCode", "Properties QrCode 2-40", "Parameter MinimumPixelsHeight 0",
                    "Parameter MaximumPixelsHeight 20", "Parameter StopOnFirstResult 0", "Parameter Timeout 0", "ProcessImage 40x30",
                    "CloseSession" }, engine.Calls);

                // The engine found runs a session of its own with the handle it gave.
                object session = found.CreateSession();
                // BandEngine returns a default IDRS_ERROR for success, so this shows the call
                // reached the engine.
                Assert.Equal(new IDRS_ERROR(), found.SessionEnableBarcodeType(session, BarcodeType.Code128, true));
                found.CloseSession(session);
                // CreateSession cleared the calls from the detection above, so only these three
                // remain.
                Assert.Equal(new[] { "CreateSession", "Enable Code128", "CloseSession" }, engine.Calls);

                // A second engine leaves the first registered and run: three bands read by each.
                Barcodes.Registered(new BandEngine(BarcodeEngineIdentifier.Custom2), () =>
                    Assert.Equal(6, Barcodes.Detect(idrs, new CBarcodeParams(pageParams.GetPointer()), image).Count));

                // Once the engine is unregistered here, the finally in Registered finds the id
                // gone and skips its own unregister call.
                WGBarcodeEngineManager.UnregisterBarcodeEngine(BarcodeEngineIdentifier.Custom1);
                Assert.Equal(0u, WGBarcodeEngineManager.GetBarcodeEngineCount());
            });
            // The inner Registered's finally has already unregistered Custom2, and unregistering
            // an id that is not registered throws.
            Assert.Throws<CIDRSException>(() => WGBarcodeEngineManager.UnregisterBarcodeEngine(BarcodeEngineIdentifier.Custom2));
        }

        [Fact]
        public void DetectionKeepsTheEngineBarcodesThatPassTheCriteria()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Barcodes.NewBands(idrs);
            using WGBarcodeDetection nothingRegistered = new WGBarcodeDetection();
            // This detection is created without barcode params; with no engine registered it
            // returns an empty array rather than failing.
            nothingRegistered.Create(idrs);
            Assert.Equal(0, nothingRegistered.DetectBarcodes(image).Count);

            BandEngine engine = new BandEngine();
            Barcodes.Registered(engine, () =>
            {
                // The types are enabled in this order, so BandEngine's rotation labels the bands
                // Code128, QrCode, Code128.
                CIDRSObjArray<BarcodeType> types = new CIDRSObjArray<BarcodeType>();
                types.Add(BarcodeType.Code128);
                types.Add(BarcodeType.QrCode);
                using CBarcodeContext context = new CBarcodeContext(new WGBarcodeContext().Create(types), true);
                using WGBarcodePageParams pageParams = new WGBarcodePageParams();
                pageParams.Create(context);
                CBarcodeParams barcodeParams = new CBarcodeParams(pageParams.GetPointer());

                using WGBarcodeEngineConfig config = new WGBarcodeEngineConfig();
                // The config is bound to this engine, so the criteria and the pre- and
                // post-processing below apply to its results.
                config.Create(engine);
                using CBarcodeValidationCriteria criterion = new CBarcodeValidationCriteria(new WGBarcodeValidationCriteria().Create(BarcodeType.Code128, true), true);
                // The criterion covers Code128 only, so a QrCode reading passes at any confidence
                // and the one at 30 is kept.
                criterion.m_wgInstance.SetMinimumConfidence(70);
                CIDRSObjArray<CBarcodeValidationCriteria> criteria = new CIDRSObjArray<CBarcodeValidationCriteria>();
                criteria.Add(criterion);
                config.SetValidationCriteria(criteria);
                CIDRSObjArray<IBarcodeEnginePreprocess> preprocess = new CIDRSObjArray<IBarcodeEnginePreprocess>();
                // The same BandEngine object also serves as the preprocess and the postprocess, so
                // every stage records into one Calls list.
                preprocess.Add(engine);
                config.SetPreprocessOperations(preprocess);
                CIDRSObjArray<IBarcodeEnginePostprocess> postprocess = new CIDRSObjArray<IBarcodeEnginePostprocess>();
                postprocess.Add(engine);
                config.SetPostprocessOperations(postprocess);
                CIDRSObjArray<CBarcodeEngineConfig> configs = new CIDRSObjArray<CBarcodeEngineConfig>();
                configs.Add(new CBarcodeEngineConfig(config.GetPointer()));
                // Attaching the configs to the page params is what puts the criterion and the
                // operations into the detection.
                barcodeParams.m_wgInstance.SetEngineConfigs(configs);

                // Three bands, read as Code128 (confidence 80), QrCode (30) and Code128 (60): the criterion drops the last.
                CIDRSObjArray<CBarcode> found = Barcodes.Detect(idrs, barcodeParams, image);
                // Band 1 spans x 5-34 and rows 2-9, giving 30x8. Band 2 spans x 10-19 and rows
                // 14-16, giving 10x3.
                Assert.Equal(new[] { "Code128 30x8", "QrCode 10x3" }, Barcodes.Describe(found));
                // Bottom is exclusive: band 2's last row is 16, so Bottom is 17.
                Assert.Equal(17, found[1].m_wgInstance.GetBoundingBox().Bottom);
                // The postprocess is handed all three readings, so the criterion drops band 3 only
                // after it. The preprocess runs on the full page before ProcessImage.
                Assert.Equal(new[] { "Preprocess 40x30", "ProcessImage 40x30", "Postprocess 3 Custom1", "CloseSession" }, engine.Calls.TakeLast(4));
                // The config hands back the engine object it was given, so calling it directly
                // appends to the same Calls list.
                config.GetPreprocessOperations()[0].Preprocess(image);
                Assert.Equal("Preprocess 40x30", engine.Calls.Last());

                using WGBarcodeDetection detection = new WGBarcodeDetection();
                detection.Create(idrs, barcodeParams);
                // A null image throws CIDRSException rather than giving an empty result.
                Assert.Throws<CIDRSException>(() => detection.DetectBarcodes((CImage)null));
            });
        }

        [Fact]
        public void ZonesAreReadApartAndEngineErrorsRaisedWhenAsked()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Barcodes.NewBands(idrs);
            BandEngine engine = new BandEngine();
            Barcodes.Registered(engine, () =>
            {
                // One zone over the second and third bands: the engine sees the zone, the boxes come back on the page.
                using WGBarcodeZonalSettings settings = new WGBarcodeZonalSettings();
                settings.Create();
                using CPolygon zone = new CPolygon(new WGPolygon().Create(new CIDRSRect { Left = 5, Top = 12, Right = 25, Bottom = 30 }), true);
                CIDRSObjArray<CPolygon> zones = new CIDRSObjArray<CPolygon>();
                zones.Add(zone);
                settings.SetZones(zones);
                CIDRSObjArray<CBarcodeZonalSettings> allSettings = new CIDRSObjArray<CBarcodeZonalSettings>();
                allSettings.Add(new CBarcodeZonalSettings(settings.GetPointer()));
                using WGBarcodeZonalParams zonalParams = new WGBarcodeZonalParams();
                zonalParams.Create();
                zonalParams.SetZonalSettings(allSettings);
                CBarcodeParams barcodeParams = new CBarcodeParams(zonalParams.GetPointer());
                // Params built from zonal params report the Zonal recognition type.
                Assert.Equal(RecognitionType.Zonal, barcodeParams.m_wgInstance.GetType());

                CIDRSObjArray<CBarcode> found = Barcodes.Detect(idrs, barcodeParams, image);
                // The engine is given only the zone's 20 x 18 area, not the whole page.
                Assert.Contains("ProcessImage 20x18", engine.Calls);
                // In zone coordinates, band 2 is x 5-14 and rows 2-4 (10x3), and band 3 is x 5-9
                // and rows 9-14 (5x6).
                Assert.Equal(new[] { "Code128 10x3", "QrCode 5x6" }, Barcodes.Describe(found));
                // The box is moved back to page coordinates: zone top 12 plus zone row 9 gives 21.
                Assert.Equal(21, found[1].m_wgInstance.GetBoundingBox().Top);

                // An engine that fails is left out, unless the params raise engine errors.
                engine.Failure = 3;
                // A non-zero code from ProcessImage makes the detection drop that engine's
                // results, even though the engine filled the array.
                Assert.Equal(0, Barcodes.Detect(idrs, barcodeParams, image).Count);
                barcodeParams.m_wgInstance.SetRaiseEngineErrors(true);
                Assert.Throws<CIDRSException>(() => Barcodes.Detect(idrs, barcodeParams, image));
                // The session is closed even when the detection throws.
                Assert.Equal("CloseSession", engine.Calls.Last());
            });
        }
    }

    /// <summary>The image, engine registration and detection that the barcode tests share.</summary>
    internal static class Barcodes
    {
        /// <summary>
        /// A white greyscale image of 40 x 30 pixels with three black bands: (5, 2)-(35, 10), (10, 14)-(20, 17)
        /// and (0, 21)-(10, 27), right and bottom excluded, loaded from a PGM stream.
        /// </summary>
        internal static CImage NewBands(CIDRS idrs)
        {
            // Row-major with one byte per pixel, all white (255) before the bands are painted 0.
            byte[] pixels = Enumerable.Repeat((byte)255, 40 * 30).ToArray();
            foreach ((int left, int top, int right, int bottom) in new[] { (5, 2, 35, 10), (10, 14, 20, 17), (0, 21, 10, 27) })
                for (int y = top; y < bottom; y++)
                    for (int x = left; x < right; x++)
                        pixels[y * 40 + x] = 0;
            using WGImageIO io = new WGImageIO(IntPtr.Zero);
            io.Create(idrs);
            // P5 is the binary greyscale PGM form: width 40, height 30, maximum value 255.
            return io.LoadImage(new MemoryStream(ImageIOTests.Pnm("P5 40 30 255\n", pixels)), 0);
        }

        /// <summary>Runs the body with the engine registered; engines are process-wide, so it is always unregistered.</summary>
        internal static void Registered(IBarcodeEngine engine, Action body)
        {
            // The id is read before registering, so the finally can still test for it if body
            // throws.
            BarcodeEngineIdentifier id = engine.GetBarcodeEngineUniqueIdentifier();
            WGBarcodeEngineManager.RegisterBarcodeEngine(engine);
            try
            {
                body();
            }
            finally
            {
                // The body may already have unregistered the engine, and unregistering an id that
                // is not registered throws.
                if (WGBarcodeEngineManager.IsBarcodeEngineRegistered(id))
                    WGBarcodeEngineManager.UnregisterBarcodeEngine(id);
            }
        }

        internal static CIDRSObjArray<CBarcode> Detect(CIDRS idrs, CBarcodeParams barcodeParams, CImage image)
        {
            // A new detection is made on each call, and each detection opens and closes its own
            // engine session, as the recorded calls show.
            WGBarcodeDetection detection = new WGBarcodeDetection();
            detection.Create(idrs, barcodeParams);
            return detection.DetectBarcodes(image);
        }

        /// <summary>Each barcode's type and value.</summary>
        internal static string[] Describe(CIDRSObjArray<CBarcode> barcodes)
        {
            // Each entry is the type name, a space, then the value, e.g. "Code128 30x8".
            return Enumerable.Range(0, barcodes.Count)
                .Select(i => barcodes[i].m_wgInstance.GetBarcodeType() + " " + barcodes[i].m_wgInstance.GetValue()).ToArray();
        }
    }

    /// <summary>
    /// A caller's barcode engine (Custom1 unless told) that records its calls and reads each band of dark rows as a barcode:
    /// its bounding box, the value "width x height", the confidence 10 per row, the enabled types in turn; it records its
    /// use as a pre- and post-processing too.
    /// </summary>
    internal class BandEngine : IBarcodeEngine, IBarcodeEnginePreprocess, IBarcodeEnginePostprocess
    {
        /// <summary>
        /// CreateSession clears this list, so it holds the latest session's calls plus any direct
        /// Preprocess or Postprocess calls made since.
        /// </summary>
        internal readonly List<string> Calls = new List<string>();
        /// <summary>
        /// ProcessImage returns this code every time. It is 0 by default, which the tests treat as
        /// success; the zonal test sets 3 to make the engine fail.
        /// </summary>
        internal uint Failure;
        private readonly BarcodeEngineIdentifier m_id;
        /// <summary>
        /// The two types the tests enable; the capability list below stays empty.
        /// </summary>
        private readonly CIDRSObjArray<BarcodeType> m_types = new CIDRSObjArray<BarcodeType>();
        private readonly CIDRSObjArray<BarcodeCapability> m_capabilities = new CIDRSObjArray<BarcodeCapability>();
        /// <summary>
        /// Holds types in the order SessionEnableBarcodeType received them. ProcessImage indexes
        /// this list modulo its count, so at least one type must be enabled before a band is found.
        /// </summary>
        private readonly List<BarcodeType> m_enabled = new List<BarcodeType>();

        internal BandEngine(BarcodeEngineIdentifier id = BarcodeEngineIdentifier.Custom1)
        {
            m_id = id;
            m_types.Add(BarcodeType.Code128);
            m_types.Add(BarcodeType.QrCode);
        }

        public BarcodeEngineIdentifier GetBarcodeEngineUniqueIdentifier()
        {
            return m_id;
        }

        public CIDRSObjArray<BarcodeCapability> GetSupportedCapabilities()
        {
            return m_capabilities;
        }

        public CIDRSObjArray<BarcodeType> GetSupportedBarcodeTypes()
        {
            return m_types;
        }

        public object CreateSession()
        {
            Calls.Clear();
            // Clearing the enabled types at each session start keeps types from an earlier session
            // out of the rotation.
            m_enabled.Clear();
            Calls.Add("CreateSession");
            // A fresh object serves as the session handle; no method here reads the handles it is
            // given.
            return new object();
        }

        public void CloseSession(object hBarcodeSession)
        {
            Calls.Add("CloseSession");
        }

        public IDRS_ERROR SessionEnableBarcodeType(object hBarcodeHandle, BarcodeType evBarcodeType, bool bEnable)
        {
            Calls.Add("Enable " + evBarcodeType);
            m_enabled.Add(evBarcodeType);
            return new IDRS_ERROR();
        }

        public IDRS_ERROR SessionSetBarcodeProperties(object hBarcodeHandle, BarcodeType evBarcodeType, CBarcodeAdvancedParameters stAdvancedParameters)
        {
            // Records the length limits from the advanced parameters, e.g. "2-40".
            Calls.Add($"Properties {evBarcodeType} {stAdvancedParameters.MinimumLength}-{stAdvancedParameters.MaximumLength}");
            return new IDRS_ERROR();
        }

        public IDRS_ERROR SessionSetParameters(object hBarcodeHandle, BarcodeSessionParameter evParameter, uint uiValue)
        {
            Calls.Add($"Parameter {evParameter} {uiValue}");
            return new IDRS_ERROR();
        }

        public IDRS_ERROR ProcessImage(object hBarcodeEngineHandle, CImage argInputImage, CBarcodeContext argBarcodeContext, CIDRSObjArray<CBarcode> argBarcodeResults)
        {
            int width = (int)argInputImage.m_wgInstance.GetWidth(), height = (int)argInputImage.m_wgInstance.GetHeight();
            Calls.Add($"ProcessImage {width}x{height}");
            byte[] pixels = Engine.Pixels(argInputImage);
            // A top of -1 means no band is open. Left and right start past the extremes so the
            // first dark row sets them.
            int top = -1, left = width, right = -1;
            // The loop runs one row past the bottom and treats it as empty, so a band that touches
            // the last row is still closed and reported.
            for (int y = 0; y <= height; y++)
            {
                // A pixel counts as dark below 128. The x values come out ascending, so First and
                // Last are the row's extremes.
                int[] dark = y < height ? Enumerable.Range(0, width).Where(x => pixels[y * width + x] < 128).ToArray() : new int[0];
                if (dark.Length > 0)
                {
                    top = top < 0 ? y : top;
                    left = Math.Min(left, dark.First());
                    // Right is kept exclusive, one past the last dark column.
                    right = Math.Max(right, dark.Last() + 1);
                }
                else if (top >= 0)
                {
                    // Results 0, 1, 2 get Code128, QrCode, Code128 when both types are enabled.
                    // The count also includes any results already in the array when it was passed
                    // in.
                    BarcodeType type = m_enabled[argBarcodeResults.Count % m_enabled.Count];
                    CIDRSRect box = new CIDRSRect { Left = left, Top = top, Right = right, Bottom = y };
                    using CBarcode barcode = new CBarcode(new WGBarcode().Create($"{right - left}x{y - top}", (uint)(10 * (y - top)), type, 0, box, m_id), true);
                    argBarcodeResults.Add(barcode);
                    // Resetting the band state lets the next run of dark rows start a new band.
                    top = -1;
                    left = width;
                    right = -1;
                }
            }
            // Results are added before the code is returned, so a failing engine still fills the
            // array and the caller decides what to keep.
            return new IDRS_ERROR { Code = Failure };
        }

        public IDRS_ERROR Preprocess(CImage argImage)
        {
            Calls.Add($"Preprocess {argImage.m_wgInstance.GetWidth()}x{argImage.m_wgInstance.GetHeight()}");
            return new IDRS_ERROR();
        }

        public IDRS_ERROR Postprocess(CIDRSObjArray<CBarcode> argResults, BarcodeEngineIdentifier uiSourceEngine)
        {
            Calls.Add($"Postprocess {argResults.Count} {uiSourceEngine}");
            return new IDRS_ERROR();
        }
    }
}
