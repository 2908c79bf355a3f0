/*
 * Runs one engine session from start to finish. The CIDRS handle is set up first, and an OCR
 * licence is tried. The same idrs then goes to image loading, page processing and document
 * writing, and each of these glue objects is made usable by a Create call. The braces make every
 * using handle in the block dispose before Unload runs.
 */
using IDRSNET;

// Sets the engine going, shows that its licence check stays in force, then runs one page through it:
// loaded from the file given on the command line, processed, and written to a document.
string input = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "page.pbm");
string output = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "idrsnet-example.pdf");

{
    using CIDRS idrs = new CIDRS(new WGIDRS().Create(), true);
    WGIDRSSetup.SetTemporaryFolder(Path.GetTempPath());
    Console.WriteLine(WGIDRSSetup.GetIdrsDescription());
    Console.WriteLine("revision " + WGIDRSSetup.GetIdrsRevision());

    // The licence handle is disposed when this block ends, whether SetupModule succeeded or threw.
    using (CIDRSLicense license = new CIDRSLicense(new WGIDRSLicense().Create(Module.Ocr, LicenseType.Software, ""), true))
    {
        try
        {
            WGIDRSSetup.SetupModule(license);
            Console.WriteLine("OCR module ready");
        }
        catch (CIDRSException ex)
        {
            // A CIDRSException from setup is printed and not rethrown, so the program goes on to
            // the readiness check.
            Console.WriteLine("licence: " + ex.Message);
        }
    }
    // Readiness is read after the licence handle has been disposed.
    Console.WriteLine("OCR module ready: " + WGIDRSSetup.IsModuleReady(Module.Ocr));

    using WGImageIO io = new WGImageIO(IntPtr.Zero);
    io.Create(idrs);
    using CPage page = io.LoadPage(input, 0);
    Console.WriteLine($"page {input}: {page.m_wgInstance.GetWidth()} x {page.m_wgInstance.GetHeight()} pixels");

    using COcrContext context = new COcrContext(new WGOcrContext(IntPtr.Zero).Create(Language.English), true);
    using WGOcrPageParams ocrParams = new WGOcrPageParams(IntPtr.Zero);
    ocrParams.Create(context);
    using WGPageProcessing processing = new WGPageProcessing(IntPtr.Zero);
    processing.Create(idrs);
    // COcrParams wraps the pointer of ocrParams, which stays undisposed until the block ends,
    // after ProcessPage has run.
    processing.SetOcrParams(new COcrParams(ocrParams.GetPointer()));
    processing.SetRunPageAnalysis(true);
    processing.SetProgressCallback(new ConsoleProgress());
    processing.ProcessPage(page);

    using WGDocumentWriter writer = new WGDocumentWriter(IntPtr.Zero);
    writer.Create(idrs);
    writer.Save(output, new[] { page });
    Console.WriteLine($"written: {output} ({new FileInfo(output).Length} bytes)");
}
// Runs after the closing brace, once every handle declared inside the block has been disposed.
WGIDRSSetup.Unload();

/// <summary>Prints the progress of page processing; never aborts.</summary>
internal class ConsoleProgress : IProgressPageProcessing
{
    public void OnPercentageUpdate(uint uiPercent)
    {
        Console.WriteLine($"processing: {uiPercent}%");
    }

    public bool GetAbortFlag()
    {
        return false;
    }
}
