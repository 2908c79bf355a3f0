using System;

namespace IDRSNET
{
/// <summary>
/// Adapter that lets native code call back into a managed IBarcodeEnginePreprocess supplied by the
/// caller.
/// </summary>
internal class WGBarcodeEnginePreprocessHelper : WrapperGlue, IDisposable
{

    private WGBarcodeEnginePreprocess m_wgBarcodeEnginePreprocess;
    private IBarcodeEnginePreprocess m_objUserBarcodeEnginePreprocess;
    /// <summary>
    /// Kept as a field so the callback delegate lives as long as this helper and is not collected
    /// while Create's target may still use it.
    /// </summary>
    private WGBarcodeEnginePreprocess.PtrPreprocessFn m_ptrPreprocessFn;
    internal WGBarcodeEnginePreprocessHelper(IBarcodeEnginePreprocess argBarcodeEnginePreprocess)
    {
        m_wgBarcodeEnginePreprocess = new WGBarcodeEnginePreprocess();
        m_ptrPreprocessFn = new WGBarcodeEnginePreprocess.PtrPreprocessFn(Preprocess);
        m_wgBarcodeEnginePreprocess.Create(m_ptrPreprocessFn);
        // Assigned after Create; a callback arriving earlier would find no user object.
        m_objUserBarcodeEnginePreprocess = argBarcodeEnginePreprocess;

    }
    ~WGBarcodeEnginePreprocessHelper() 
    { 
        Destroy();
    }
    internal void Destroy() 
    {
        m_wgBarcodeEnginePreprocess.Destroy();
    }
    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }

    internal IntPtr GetPointer() 
    {
        return m_wgBarcodeEnginePreprocess.GetPointer();
    }

    /// <summary>
    /// Native callback entry. It wraps the raw image pointer in a CImage and returns the user's
    /// code.
    /// </summary>
    internal IDRS_ERROR Preprocess(IntPtr argImage){
        return m_objUserBarcodeEnginePreprocess.Preprocess(new CImage(argImage,false));
    }
}   

}

namespace IDRSNET
{

/// <summary>
///  Class is responsible is for determining image preprocessing, which should be performed before a barcode engine starts recognition.
/// </summary>
/// <remarks>
/// Class is responsible is for determining image preprocessing, which should be performed before a barcode engine starts recognition.<br />
/// </remarks>
internal class WGBarcodeEnginePreprocessImplement : IBarcodeEnginePreprocess, IDisposable
{
    private WGBarcodeEnginePreprocess m_wgInstance;
    private bool m_disposedValue;

    public WGBarcodeEnginePreprocessImplement(System.IntPtr ptr, bool isFromCreate = false)
    {
        this.m_wgInstance = new WGBarcodeEnginePreprocess(ptr, isFromCreate);
    }

    ~WGBarcodeEnginePreprocessImplement()
    {
        // Guard shared with Dispose so the glue object is destroyed only once.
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
    ///This function processes an image \p argImage.
    ///</summary>
    ///<param name="argImage">Image that is being processed.</param>
    ///<returns>Returns image preprocessing code from CIDRSInterfaces.</returns>
     public virtual IDRS_ERROR Preprocess(IDRSNET.CImage argImage)
        
    {
    	// After Dispose m_wgInstance is null and this call throws NullReferenceException.
    	return  m_wgInstance.Preprocess(argImage);
    }        

}

}
