/*
 * Tests the process-wide engine setup and the licence objects. Setup values read back as they were
 * set. A licence whose key the engine refuses leaves its module and an extension not ready. A
 * licence keeps one entry per extension, in the order each was first enabled.
 */
using IDRSNET;
using Xunit;

// The engine keeps one setup and one logger registry for the process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDRSNET.Tests
{
    public class EngineSetupTests
    {
        [Fact]
        public void EngineKeepsItsSettingsAndRefusesEveryLicence()
        {
            using CIDRS idrs = new CIDRS(new WGIDRS().Create(), true);
            WGIDRSSetup.SetTemporaryFolder("/tmp/idrs-temp");
            WGIDRSSetup.SetResourcesPath("/opt/idrs/resources");
            WGIDRSSetup.SetInternalLibraryPath("/opt/idrs/lib");
            WGIDRSSetup.SetDocumentStorageWorkerThreads(3);
            Assert.Equal("/tmp/idrs-temp", WGIDRSSetup.GetTemporaryFolder());
            Assert.Equal("/opt/idrs/resources", WGIDRSSetup.GetResourcesPath());
            Assert.Equal("/opt/idrs/lib", WGIDRSSetup.GetInternalLibraryPath());
            Assert.Equal(3u, WGIDRSSetup.GetDocumentStorageWorkerThreads());
            Assert.Contains("stand-in", WGIDRSSetup.GetIdrsDescription());
            Assert.Contains("stand-in", WGIDRSSetup.GetIdrsRevision());

            using CIDRSLicense license = new CIDRSLicense(new WGIDRSLicense().Create(Module.Ocr, LicenseType.Software, "not-a-key"), true);
            Assert.Equal(Module.Ocr, license.m_wgInstance.GetModule());
            Assert.Equal("not-a-key", license.m_wgInstance.GetSoftwareKey());
            // SetupModule reports a refused licence by throwing, with "refused" in the message,
            // rather than by returning a status.
            CIDRSException refused = Assert.Throws<CIDRSException>(() => WGIDRSSetup.SetupModule(license));
            Assert.Contains("refused", refused.Message);
            // After the refusal, neither the OCR module nor the extension is ready.
            Assert.False(WGIDRSSetup.IsModuleReady(Module.Ocr));
            Assert.False(WGIDRSSetup.IsExtensionReady(Extension.AdvancedImageProcessing));
        }

        [Fact]
        public void LicenceKeepsItsExtensionsInOrder()
        {
            using CIDRSLicense license = new CIDRSLicense(new WGIDRSLicense().Create(), true);
            // A licence created without arguments reports IsNull before anything is added to it.
            Assert.True(license.m_wgInstance.IsNull());
            license.m_wgInstance.EnableExtension(Extension.AdvancedImageProcessing, "first");
            license.m_wgInstance.EnableExtension(Extension.DocumentOutput, "second");
            // Enabling an extension again replaces its key but keeps its place, so the count stays
            // 2 with DocumentOutput second.
            license.m_wgInstance.EnableExtension(Extension.AdvancedImageProcessing, "replaced");
            Assert.Equal(2u, license.m_wgInstance.GetExtensionCount());
            Assert.Equal(Extension.DocumentOutput, license.m_wgInstance.GetExtensionAt(1));
            Assert.Equal("replaced", license.m_wgInstance.GetExtensionSoftwareKey(Extension.AdvancedImageProcessing));
            license.m_wgInstance.DisableExtension(Extension.AdvancedImageProcessing);
            Assert.False(license.m_wgInstance.IsExtensionEnabled(Extension.AdvancedImageProcessing));
            // Disabling removes the entry, so DocumentOutput moves to index 0 and index 1 is now
            // past the end and throws.
            Assert.Equal(Extension.DocumentOutput, license.m_wgInstance.GetExtensionAt(0));
            Assert.Throws<CIDRSException>(() => license.m_wgInstance.GetExtensionAt(1));
        }
    }
}
