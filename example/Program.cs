using IDRSNET;

// Sets the engine going and shows that its licence check stays in force.
using CIDRS idrs = new CIDRS(new WGIDRS().Create(), true);
WGIDRSSetup.SetTemporaryFolder(Path.GetTempPath());
Console.WriteLine(WGIDRSSetup.GetIdrsDescription());
Console.WriteLine("revision " + WGIDRSSetup.GetIdrsRevision());

using (CIDRSLicense license = new CIDRSLicense(new WGIDRSLicense().Create(Module.Ocr, LicenseType.Software, ""), true))
{
    try
    {
        WGIDRSSetup.SetupModule(license);
        Console.WriteLine("OCR module ready");
    }
    catch (CIDRSException ex)
    {
        Console.WriteLine("licence: " + ex.Message);
    }
}
Console.WriteLine("OCR module ready: " + WGIDRSSetup.IsModuleReady(Module.Ocr));
WGIDRSSetup.Unload();
