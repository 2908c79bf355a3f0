/*
 * Wraps a native barcode detection object from idrsc16.dll. The object is created against a CIDRS
 * handle and optional barcode parameters, holds a progress callback, and runs detection on either
 * an image or a page. Managed arguments become native handles through GetPointer, and null
 * arguments are passed as IntPtr.Zero. Each native call reports failure through an idrs_exception
 * passed by reference, which becomes a CIDRSException when ErrorCode is above zero. Besides the
 * native handle, the class keeps the progress callback helper whose pointer is registered with the
 * native object, and the cached result array from image detection; Destroy releases both.
 */
using System;
using System.Runtime.InteropServices;


namespace IDRSNET
{
[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId="IDRSNET.CIDRS.#WrapperInitialize(System.IntPtr)")]
internal class WGBarcodeDetection: WrapperGlue, System.IDisposable
{
    /// <summary>
    /// Keeps a managed reference to the helper whose native pointer SetProgressCallback registers.
    /// Destroy disposes it even when the detection handle is only borrowed.
    /// </summary>
    private WGProgressPageProcessingHelper   m_objProgressCallbackHelper;
    /// <summary>
    /// Cached result of DetectBarcodes(CImage), reused while the native side keeps returning the
    /// same array handle.
    /// </summary>
    internal        CIDRSObjArray<CBarcode>       m_objarrDetectBarcodes;

//Import C++ funcions
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      ArrayInterface_Destroy (IntPtr pargArray,
                                                        ref idrs_exception pargException);

//Import CBarcodeDetection C++ funcions
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeDetection_Create(System.IntPtr argIdrs,
                                                        ref idrs_exception pargException);

/// <summary>
/// Receives IntPtr.Zero for the parameters when Create is given a null CBarcodeParams.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeDetection_Create2(System.IntPtr argIdrs,
                                                        System.IntPtr argBarcodeParams,
                                                        ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeDetection_Destroy(IntPtr argCBarcodeDetection,
                                                        ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static int       IsNullObject(System.IntPtr    argCObjPtr);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeDetection_GetBarcodeParams(IntPtr argCBarcodeDetection,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeDetection_SetBarcodeParams(IntPtr argCBarcodeDetection,
                                                                   System.IntPtr argBarcodeParams,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeDetection_GetProgressCallback(IntPtr argCBarcodeDetection,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeDetection_SetProgressCallback(IntPtr argCBarcodeDetection,
                                                                      System.IntPtr argpProgressCallback,
                                                                ref idrs_exception pargException);

/// <summary>
/// Returns a native array of barcodes, unlike the page overload below, which returns nothing.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeDetection_DetectBarcodes(IntPtr argCBarcodeDetection,
                                                                     System.IntPtr argImage,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeDetection_DetectBarcodes2(IntPtr argCBarcodeDetection,
                                                                     System.IntPtr argPage,
                                                                ref idrs_exception pargException);

// Constructors, Create, Destroy and helpers
internal WGBarcodeDetection(IntPtr ptr, bool isFromCreate = false)
{
    // Wraps an existing handle. With isFromCreate left false, the handle is borrowed and Destroy
    // will not free it.
    WrapperGlue.SetDllImportResolver();  //Make sure we load the correct libraries on Linux and Mac !!!!
    m_classPointer = ptr;
    m_isClassPointerFromCreate = isFromCreate;
}
internal IntPtr Create(CIDRS argIdrs)
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();
    // Reset before the call so that a failed create leaves the wrapper non-owning.
    m_isClassPointerFromCreate = false;
    // A null CIDRS is passed as IntPtr.Zero instead of raising NullReferenceException here;
    // whether that is accepted is shown only by the native ErrorCode.
    m_classPointer = CBarcodeDetection_Create((argIdrs == null) ? System.IntPtr.Zero : argIdrs.GetPointer(), ref idrs_error);
    if (idrs_error.ErrorCode> 0)
    {
        throw new CIDRSException(idrs_error);
    }
    m_isClassPointerFromCreate = true;
    return m_classPointer;
}
internal IntPtr Create(CIDRS argIdrs,
                       CBarcodeParams argBarcodeParams)
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();
    m_isClassPointerFromCreate = false;
    // Both arguments may be null; each null becomes IntPtr.Zero independently.
    m_classPointer = CBarcodeDetection_Create2((argIdrs == null) ? System.IntPtr.Zero : argIdrs.GetPointer(), (argBarcodeParams == null) ? System.IntPtr.Zero : argBarcodeParams.GetPointer(), ref idrs_error);
    if (idrs_error.ErrorCode> 0)
    {
        throw new CIDRSException(idrs_error);
    }
    m_isClassPointerFromCreate = true;
    return m_classPointer;
}



// Wrapper method implementations
internal CBarcodeParams GetBarcodeParams()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    IntPtr ptrBarcodeParams = CBarcodeDetection_GetBarcodeParams(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    // The wrapper is built first and checked afterwards. When IsNullObject returns 1, the wrapper
    // is disposed and null is returned, so callers get null instead of an empty object.
    CBarcodeParams barcodeParams = new CBarcodeParams(ptrBarcodeParams, true);
    if (IsNullObject(ptrBarcodeParams) == 1) 
    {
       barcodeParams.Dispose();
       return null;
    }
    return barcodeParams;
}
internal void SetBarcodeParams(CBarcodeParams argBarcodeParams)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    CBarcodeDetection_SetBarcodeParams(m_classPointer,
                                       (argBarcodeParams == null) ? System.IntPtr.Zero : argBarcodeParams.GetPointer(),
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal IProgressPageProcessing GetProgressCallback()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    IntPtr xProgressPageProcessing = CBarcodeDetection_GetProgressCallback(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    // Builds a new wrapper around the native pointer on every call. It is therefore not the object
    // passed to SetProgressCallback, and two calls give two distinct instances.
    return new WGProgressPageProcessingImplement(xProgressPageProcessing, false);
}
internal void SetProgressCallback(IProgressPageProcessing argpProgressCallback)
{
    // Any previous helper is destroyed and dropped first. A new helper is then built even when
    // argpProgressCallback is null.
    if (m_objProgressCallbackHelper != null) 
    { 
        m_objProgressCallbackHelper.Destroy(); 
        m_objProgressCallbackHelper = null;
    }
    m_objProgressCallbackHelper = new WGProgressPageProcessingHelper(argpProgressCallback);
    idrs_exception idrs_error = new idrs_exception();

    // If this call fails, the new helper stays stored in the field and Destroy will dispose it
    // later.
    CBarcodeDetection_SetProgressCallback(m_classPointer,
                                          m_objProgressCallbackHelper.GetPointer(),
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal CIDRSObjArray<CBarcode> DetectBarcodes(CImage argImage)
{
    // throws CIDRSException
    IntPtr argCBarcodeArray;

    idrs_exception idrs_error = new idrs_exception();

    // A null image is passed as IntPtr.Zero. Errors are thrown before the cache below is touched.
    argCBarcodeArray = CBarcodeDetection_DetectBarcodes(m_classPointer,
                                                           (argImage == null) ? System.IntPtr.Zero : argImage.GetPointer(),
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    // Uses the same cache scheme as the array getters of WGBarcodeContext: wrap the handle on the
    // first call, replace the wrapper when the handle differs, and otherwise release the duplicate
    // with ArrayInterface_Destroy and return the cached wrapper.
    if (m_objarrDetectBarcodes == null)
    {
        m_objarrDetectBarcodes = new CIDRSObjArray<CBarcode>(argCBarcodeArray, true);
    }
    else
    {
        if (m_objarrDetectBarcodes.IsArrayPtrDifferent(argCBarcodeArray)) 
        { 
            m_objarrDetectBarcodes = new CIDRSObjArray<CBarcode>(argCBarcodeArray, true);
        }
        else
        { 
            ArrayInterface_Destroy(argCBarcodeArray, ref idrs_error);
            if (idrs_error.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_error);
            }
        }
    }

    return m_objarrDetectBarcodes;
}
internal void DetectBarcodes(CPage argPage)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // No array is returned for a page. The native call gets only the page handle, and
    // m_objarrDetectBarcodes is left untouched.
    CBarcodeDetection_DetectBarcodes2(m_classPointer,
                                       (argPage == null) ? System.IntPtr.Zero : argPage.GetPointer(),
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}

internal WGBarcodeDetection()
{
    WrapperGlue.SetDllImportResolver();  //Make sure we load the correct libraries on Linux and Mac !!!!
}
internal void Destroy()
{
        // Runs before the ownership check, so the callback helper is released even for a borrowed
        // detection handle.
        if (m_objProgressCallbackHelper != null) 
        { 
            m_objProgressCallbackHelper.Dispose(); 
            m_objProgressCallbackHelper = null;
        }

    if (m_isClassPointerFromCreate && (m_classPointer != IntPtr.Zero))
    {
            // The cached barcode array is disposed before the detection object that produced it is
            // destroyed.
            if (m_objarrDetectBarcodes != null) {m_objarrDetectBarcodes.Dispose();}
        idrs_exception idrs_error = new idrs_exception();
        CBarcodeDetection_Destroy(m_classPointer, ref idrs_error);
        if (idrs_error.ErrorCode > 0)
        {
            throw new CIDRSException(idrs_error);
        }
        // Zeroed only after a successful native destroy, so repeated Destroy or Dispose calls then
        // do nothing.
        m_classPointer = IntPtr.Zero;
    }
}
public void Dispose()
{
    // If Destroy throws, SuppressFinalize is skipped.
    Destroy();
    GC.SuppressFinalize(this);
}
internal IntPtr GetPointer()
{
    return m_classPointer;
}
internal void SetPointer(System.IntPtr ptr)
{
    // Adopts the handle without ownership; the previously held handle is not freed.
    m_classPointer = ptr;
    m_isClassPointerFromCreate = false;
}
} // end of class WGBarcodeDetection
} // namespace IDRSNET
