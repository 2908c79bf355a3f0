using System;

namespace IDRSNET
{
/// <summary>
/// Adapter that lets native code call back into a managed IBarcodeEnginePostprocess supplied by the
/// caller.
/// </summary>
internal class WGBarcodeEnginePostprocessHelper : WrapperGlue, IDisposable
{

    private WGBarcodeEnginePostprocess m_wgBarcodeEnginePostprocess;
    private IBarcodeEnginePostprocess m_objUserBarcodeEnginePostprocess;
    /// <summary>
    /// The delegate is held in a field so it stays reachable for as long as the helper. Create
    /// receives it as the callback, and a delegate reachable from nowhere else could be collected.
    /// </summary>
    private WGBarcodeEnginePostprocess.PtrPostprocessFn m_ptrPostprocessFn;
    internal WGBarcodeEnginePostprocessHelper(IBarcodeEnginePostprocess argBarcodeEnginePostprocess)
    {
        m_wgBarcodeEnginePostprocess = new WGBarcodeEnginePostprocess();
        m_ptrPostprocessFn = new WGBarcodeEnginePostprocess.PtrPostprocessFn(Postprocess);
        m_wgBarcodeEnginePostprocess.Create(m_ptrPostprocessFn);
        // The user object is set only after Create, so the callback must not run before this line.
        m_objUserBarcodeEnginePostprocess = argBarcodeEnginePostprocess;

    }
    ~WGBarcodeEnginePostprocessHelper() 
    { 
        Destroy();
    }
    internal void Destroy() 
    {
        m_wgBarcodeEnginePostprocess.Destroy();
    }
    public void Dispose()
    {
        Destroy();
        // Destroy has already run, so the finalizer is skipped to avoid a second Destroy.
        GC.SuppressFinalize(this);
    }

    internal IntPtr GetPointer() 
    {
        return m_wgBarcodeEnginePostprocess.GetPointer();
    }

    /// <summary>
    /// Entry point for the callback. It wraps the raw results pointer in an array view and returns
    /// the user's error code unchanged.
    /// </summary>
    internal IDRS_ERROR Postprocess(IntPtr argResults, BarcodeEngineIdentifier uiSourceEngine){
        return m_objUserBarcodeEnginePostprocess.Postprocess(new CIDRSObjArray<CBarcode>(argResults), uiSourceEngine);
    }
}   

}

namespace IDRSNET
{


/// <summary>
///  Class sets barcode post-processing.
/// </summary>
///  \ingroup core_engine_manager
/// <remarks>Each engine can have own post-processing. If so, results are post-process by a unique engine's function first, and then by a general one. If the post-processing is performed by an engine, between engine.Recognize() and engineManager.Postprocess() its functions will be executed: <br />
///		- Barcode.SortBySize() (if it is necessary for applied barcode engine); <br />
///		- Barcode.Intersect() / Barcode.Overlap() (if it is necessary for applied barcode engine); <br />
///		- Barcode.Sort() (if it is necessary for applied barcode engine); <br />
/// </remarks>
internal class WGBarcodeEnginePostprocessImplement : IBarcodeEnginePostprocess, IDisposable
{
    /// <summary>
    /// Set to null once released. Calling Postprocess after Dispose therefore throws
    /// NullReferenceException.
    /// </summary>
    private WGBarcodeEnginePostprocess m_wgInstance;
    private bool m_disposedValue;

    public WGBarcodeEnginePostprocessImplement(System.IntPtr ptr, bool isFromCreate = false)
    {
        this.m_wgInstance = new WGBarcodeEnginePostprocess(ptr, isFromCreate);
    }

    ~WGBarcodeEnginePostprocessImplement()
    {
        // The flag makes the release run at most once, whether the finalizer or Dispose gets there
        // first.
        if (!m_disposedValue)
        {
            m_wgInstance.Destroy();
            m_wgInstance = null;
            m_disposedValue = true;
        }
     }
    public void Dispose()
    {
        if (!m_disposedValue)
        {
            m_wgInstance.Destroy();
            m_wgInstance = null;
            m_disposedValue = true;
        }
        GC.SuppressFinalize(this);
    }
    ///<summary>
    ///It is being performed post-processing during barcode-engine work.
    ///</summary>
    ///<param name="argResults">Array of recognized objects.</param>
    ///<param name="uiSourceEngine">Barcode engine, in which post-processing was performed.</param>
     public virtual IDRS_ERROR Postprocess(IDRSNET.CIDRSObjArray<CBarcode> argResults, BarcodeEngineIdentifier uiSourceEngine)
        
    {
    	// Forwards to the glue object wrapping the pointer given at construction.
    	return  m_wgInstance.Postprocess(argResults, uiSourceEngine);
    }        

}

}
