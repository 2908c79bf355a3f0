/*
 * Wraps a native barcode context object from idrsc16.dll and exposes its barcode types, pixel
 * height limits, symbol length limits, detected encodings and stop-on-first-result flag as
 * internal get and set methods. Every wrapper method builds a fresh idrs_exception, passes it by
 * reference to the matching native export, and throws CIDRSException when its ErrorCode is above
 * zero. The native handle lives in m_classPointer. m_isClassPointerFromCreate records whether this
 * wrapper owns that handle, and Destroy frees only owned handles. Array getters cache their
 * managed wrappers in fields so repeated calls can return the same object. Destroy disposes the
 * two instance caches before freeing the context.
 */
using System;
using System.Runtime.InteropServices;


namespace IDRSNET
{
[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId="IDRSNET.CIDRS.#WrapperInitialize(System.IntPtr)")]
internal class WGBarcodeContext: WrapperGlue, System.IDisposable
{
[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance","CA1823:AvoidUnusedPrivateFields")]
    internal CIDRSObjArray<BarcodeType>       m_objarrGetBarcodeTypes;
    /// <summary>
    /// Cached wrapper returned by GetDetectedEncodings, kept, replaced and disposed under the same
    /// rules as m_objarrGetBarcodeTypes.
    /// </summary>
    internal CIDRSObjArray<BarcodeEncoding>   m_objarrGetDetectedEncodings;
/// <summary>
/// Static, so every instance and every caller of the static GetRecommendedBarcodeTypes share one
/// cached array; Destroy does not dispose it.
/// </summary>
internal static  CIDRSObjArray<BarcodeType>       m_objarrGetRecommendedBarcodeTypes;

//Import C++ funcions
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      ArrayInterface_Destroy (IntPtr pargArray,
                                                        ref idrs_exception pargException);

//Import CBarcodeContext C++ funcions
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_Create(ref idrs_exception pargException);

/// <summary>
/// Overload taking a single BarcodeType; the enum crosses the native boundary as its underlying
/// integer value.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_Create2(BarcodeType evBarcodeType,
                                                        ref idrs_exception pargException);

/// <summary>
/// Overload taking a native array handle of barcode types, which the managed Create gets from
/// CIDRSObjArray.GetPointer.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_Create3(System.IntPtr xBarcodeTypes,
                                                        ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_Destroy(IntPtr argCBarcodeContext,
                                                        ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static int       IsNullObject(System.IntPtr    argCObjPtr);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetBarcodeTypes(IntPtr argCBarcodeContext,
                                                                System.IntPtr xBarcodeTypes,
                                                                ref idrs_exception pargException);

/// <summary>
/// GetBarcodeTypes either wraps the returned array handle in a CIDRSObjArray or releases it with
/// ArrayInterface_Destroy.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_GetBarcodeTypes(IntPtr argCBarcodeContext,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static UInt32    CBarcodeContext_GetMinimumPixelsHeight(IntPtr argCBarcodeContext,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetMinimumPixelsHeight(IntPtr argCBarcodeContext,
                                                                       uint uiMinimumPixelsHeight,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static UInt32    CBarcodeContext_GetMaximumPixelsHeight(IntPtr argCBarcodeContext,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetMaximumPixelsHeight(IntPtr argCBarcodeContext,
                                                                       uint uiMaximumPixelsHeight,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static UInt32    CBarcodeContext_GetMinimumSymbolsLength(IntPtr argCBarcodeContext,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetMinimumSymbolsLength(IntPtr argCBarcodeContext,
                                                                        uint uiMinimumSymbolsLength,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static UInt32    CBarcodeContext_GetMaximumSymbolsLength(IntPtr argCBarcodeContext,
                                                                        ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetMaximumSymbolsLength(IntPtr argCBarcodeContext,
                                                                        uint uiMaximumSymbolsLength,
                                                                ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_GetDetectedEncodings(IntPtr argCBarcodeContext,
                                                                     ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetDetectedEncodings(IntPtr argCBarcodeContext,
                                                                     System.IntPtr argBarcodeEncodingArray,
                                                                     ref idrs_exception pargException);

/// <summary>
/// Booleans cross this boundary as int: zero means false and any other value means true, as
/// GetStopOnFirstResult reads it.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static int       CBarcodeContext_GetStopOnFirstResult(IntPtr argCBarcodeContext,
                                                                     ref idrs_exception pargException);

[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static void      CBarcodeContext_SetStopOnFirstResult(IntPtr argCBarcodeContext,
                                                                     int bStopOnFirstResult,
                                                                     ref idrs_exception pargException);

/// <summary>
/// This export takes no context handle, which is why its managed wrapper GetRecommendedBarcodeTypes
/// is static.
/// </summary>
[System.Runtime.InteropServices.DllImport("idrsc16.dll"        , CallingConvention = CallingConvention.Cdecl)]
private extern static IntPtr    CBarcodeContext_GetRecommendedBarcodeTypes(ref idrs_exception pargException);

// Constructors, Create, Destroy and helpers
internal WGBarcodeContext(IntPtr ptr, bool isFromCreate = false)
{
    // Wraps an existing native handle. With the default isFromCreate of false, the wrapper only
    // borrows the handle and Destroy never frees it.
    WrapperGlue.SetDllImportResolver();  //Make sure we load the correct libraries on Linux and Mac !!!!
    m_classPointer = ptr;
    m_isClassPointerFromCreate = isFromCreate;
}
internal IntPtr Create()
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();
    // Cleared before the native call. If creation fails and the exception below is thrown, Destroy
    // then will not try to free a handle this wrapper never received.
    m_isClassPointerFromCreate = false;
    m_classPointer = CBarcodeContext_Create(ref idrs_error);
    // Only a positive ErrorCode counts as failure; zero and negative codes pass through as
    // success.
    if (idrs_error.ErrorCode> 0)
    {
        throw new CIDRSException(idrs_error);
    }
    // Ownership is claimed only after a successful create, so from here on Destroy will free this
    // handle.
    m_isClassPointerFromCreate = true;
    return m_classPointer;
}
internal IntPtr Create(BarcodeType evBarcodeType)
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();
    m_isClassPointerFromCreate = false;
    m_classPointer = CBarcodeContext_Create2(evBarcodeType, ref idrs_error);
    if (idrs_error.ErrorCode> 0)
    {
        throw new CIDRSException(idrs_error);
    }
    m_isClassPointerFromCreate = true;
    return m_classPointer;
}
internal IntPtr Create(CIDRSObjArray<BarcodeType> xBarcodeTypes)
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();
    m_isClassPointerFromCreate = false;
    // xBarcodeTypes must not be null. GetPointer is called on it directly, so a null argument
    // raises NullReferenceException before any native call.
    m_classPointer = CBarcodeContext_Create3(xBarcodeTypes.GetPointer(), ref idrs_error);
    if (idrs_error.ErrorCode> 0)
    {
        throw new CIDRSException(idrs_error);
    }
    m_isClassPointerFromCreate = true;
    return m_classPointer;
}



// Wrapper method implementations
internal void SetBarcodeTypes(CIDRSObjArray<BarcodeType> xBarcodeTypes)
{
    // throws CIDRSException
    idrs_exception idrs_error = new idrs_exception();

    // Passes only the array's native handle. The managed array is not stored here and stays with
    // the caller.
    CBarcodeContext_SetBarcodeTypes(m_classPointer,
                                    xBarcodeTypes.GetPointer(),
                                    ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal CIDRSObjArray<BarcodeType> GetBarcodeTypes()
{
    // throws CIDRSException
    IntPtr xBarcodeTypes;

    idrs_exception idrs_error = new idrs_exception();

    // Any error is thrown before the cache is touched, so a failed call leaves the previously
    // cached wrapper in place.
    xBarcodeTypes = CBarcodeContext_GetBarcodeTypes(m_classPointer, ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    // On the first call, the returned handle is wrapped and kept as the cache.
    if (m_objarrGetBarcodeTypes == null)
    {
        m_objarrGetBarcodeTypes = new CIDRSObjArray<BarcodeType>(xBarcodeTypes, true);
    }
    else
    {
        // When IsArrayPtrDifferent reports a different handle, a new wrapper replaces the cached
        // one, and callers get a new object.
        if (m_objarrGetBarcodeTypes.IsArrayPtrDifferent(xBarcodeTypes)) 
        { 
            m_objarrGetBarcodeTypes = new CIDRSObjArray<BarcodeType>(xBarcodeTypes, true);
        }
        else
        { 
            // The handle matches the cache, so this call's duplicate handle is released and the
            // existing wrapper is returned. As a result, repeated calls with an unchanged array
            // give back the same managed instance.
            ArrayInterface_Destroy(xBarcodeTypes, ref idrs_error);
            if (idrs_error.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_error);
            }
        }
    }

    return m_objarrGetBarcodeTypes;
}
internal UInt32 GetMinimumPixelsHeight()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();
    // The limit is a UInt32, so a negative height cannot be expressed; the value comes back
    // exactly as the native side reports it.
    UInt32 ret  = CBarcodeContext_GetMinimumPixelsHeight(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
    return ret;
}
internal void SetMinimumPixelsHeight(UInt32 uiMinimumPixelsHeight)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // The value is forwarded unchanged. This wrapper does no range check and does not compare it
    // with GetMaximumPixelsHeight, so any validation happens in the native call and shows up only
    // through ErrorCode.
    CBarcodeContext_SetMinimumPixelsHeight(m_classPointer,
                                           uiMinimumPixelsHeight,
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal UInt32 GetMaximumPixelsHeight()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();
    UInt32 ret  = CBarcodeContext_GetMaximumPixelsHeight(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
    return ret;
}
internal void SetMaximumPixelsHeight(UInt32 uiMaximumPixelsHeight)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // Forwarded without comparison to the minimum height; the native call is the only place the
    // pair can be checked.
    CBarcodeContext_SetMaximumPixelsHeight(m_classPointer,
                                           uiMaximumPixelsHeight,
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal UInt32 GetMinimumSymbolsLength()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();
    // Read back as reported by the native context; the managed side keeps no copy of the symbol
    // length limits.
    UInt32 ret  = CBarcodeContext_GetMinimumSymbolsLength(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
    return ret;
}
internal void SetMinimumSymbolsLength(UInt32 uiMinimumSymbolsLength)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // Forwarded unchanged, like the pixel height setters, with no managed check against
    // GetMaximumSymbolsLength.
    CBarcodeContext_SetMinimumSymbolsLength(m_classPointer,
                                            uiMinimumSymbolsLength,
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal UInt32 GetMaximumSymbolsLength()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();
    UInt32 ret  = CBarcodeContext_GetMaximumSymbolsLength(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
    return ret;
}
internal void SetMaximumSymbolsLength(UInt32 uiMaximumSymbolsLength)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // Forwarded unchanged. A minimum above this maximum is not caught here.
    CBarcodeContext_SetMaximumSymbolsLength(m_classPointer,
                                            uiMaximumSymbolsLength,
                                            ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal CIDRSObjArray<BarcodeEncoding> GetDetectedEncodings()
{
    // throws CIDRSException
    IntPtr argBarcodeEncodingArray;

    idrs_exception idrs_error = new idrs_exception();

    // Uses the same cache scheme as GetBarcodeTypes, but stores the result in
    // m_objarrGetDetectedEncodings.
    argBarcodeEncodingArray = CBarcodeContext_GetDetectedEncodings(m_classPointer, ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    if (m_objarrGetDetectedEncodings == null)
    {
        m_objarrGetDetectedEncodings = new CIDRSObjArray<BarcodeEncoding>(argBarcodeEncodingArray, true);
    }
    else
    {
        if (m_objarrGetDetectedEncodings.IsArrayPtrDifferent(argBarcodeEncodingArray)) 
        { 
            m_objarrGetDetectedEncodings = new CIDRSObjArray<BarcodeEncoding>(argBarcodeEncodingArray, true);
        }
        else
        { 
            // This handle equals the cached one, so the duplicate is released and the earlier
            // wrapper is returned.
            ArrayInterface_Destroy(argBarcodeEncodingArray, ref idrs_error);
            if (idrs_error.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_error);
            }
        }
    }

    return m_objarrGetDetectedEncodings;
}
internal void SetDetectedEncodings(CIDRSObjArray<BarcodeEncoding> argBarcodeEncodingArray)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // argBarcodeEncodingArray must not be null, because GetPointer is called on it without a
    // check.
    CBarcodeContext_SetDetectedEncodings(m_classPointer,
                                         argBarcodeEncodingArray.GetPointer(),
                                         ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal Boolean GetStopOnFirstResult()
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();
    int bStopOnFirstResult = CBarcodeContext_GetStopOnFirstResult(m_classPointer,
                                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
    // Any nonzero value is true. For example, a native return of 1 or 255 gives true, and 0 gives
    // false.
    if (	bStopOnFirstResult != 0)
    {
        return true;
    }
        return false;
}
internal void SetStopOnFirstResult(Boolean bStopOnFirstResult)
{
    // throws CIDRSException

    idrs_exception idrs_error = new idrs_exception();

    // Maps true to 1 and false to 0 for the native int parameter.
    CBarcodeContext_SetStopOnFirstResult(m_classPointer,
                                         bStopOnFirstResult ? 1 : 0,
                                                ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }
}
internal static CIDRSObjArray<BarcodeType> GetRecommendedBarcodeTypes()
{
    // throws CIDRSException

    WrapperGlue.SetDllImportResolver();  //Make sure we load the correct libraries on Linux and Mac !!!!

    // Because this method is static, no instance constructor is guaranteed to have registered the
    // resolver, hence the explicit call above before the first native import.
    IntPtr recommendedBarcodeTypes;
    idrs_exception idrs_error = new idrs_exception();

    recommendedBarcodeTypes = CBarcodeContext_GetRecommendedBarcodeTypes(ref idrs_error);
    if (idrs_error.ErrorCode > 0)
    {
        throw new CIDRSException(idrs_error);
    }

    // The result is cached in the static field, so every caller shares one wrapper under the same
    // replace-or-release rule as GetBarcodeTypes.
    if (m_objarrGetRecommendedBarcodeTypes == null)
    {
        m_objarrGetRecommendedBarcodeTypes = new CIDRSObjArray<BarcodeType>(recommendedBarcodeTypes, true);
    }
    else
    {
        if (m_objarrGetRecommendedBarcodeTypes.IsArrayPtrDifferent(recommendedBarcodeTypes)) 
        { 
            m_objarrGetRecommendedBarcodeTypes = new CIDRSObjArray<BarcodeType>(recommendedBarcodeTypes, true);
        }
        else
        { 
            ArrayInterface_Destroy(recommendedBarcodeTypes, ref idrs_error);
            if (idrs_error.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_error);
            }
        }
    }

    return m_objarrGetRecommendedBarcodeTypes;
}

internal WGBarcodeContext()
{
    // Only registers the resolver and leaves m_classPointer as the base class leaves it. A Create
    // overload or SetPointer must supply a handle before the other methods are used.
    WrapperGlue.SetDllImportResolver();  //Make sure we load the correct libraries on Linux and Mac !!!!
}
internal void Destroy()
{
    // Only handles this wrapper created are freed; handles borrowed through the constructor or
    // SetPointer are left alone. Because the pointer is zeroed after success, a second call does
    // nothing.
    if (m_isClassPointerFromCreate && (m_classPointer != IntPtr.Zero))
    {
            // The cached arrays are disposed before the context they were read from is destroyed.
            if (m_objarrGetBarcodeTypes != null) {m_objarrGetBarcodeTypes.Dispose();}
            if (m_objarrGetDetectedEncodings != null) {m_objarrGetDetectedEncodings.Dispose();}
        idrs_exception idrs_error = new idrs_exception();
        CBarcodeContext_Destroy(m_classPointer, ref idrs_error);
        if (idrs_error.ErrorCode > 0)
        {
            throw new CIDRSException(idrs_error);
        }
        // Cleared only after a successful native destroy. If the exception above is thrown, the
        // pointer and the ownership flag stay set.
        m_classPointer = IntPtr.Zero;
    }
}
public void Dispose()
{
    // Destroy can throw CIDRSException, and in that case GC.SuppressFinalize is never reached.
    Destroy();
    GC.SuppressFinalize(this);
}
internal IntPtr GetPointer()
{
    return m_classPointer;
}
internal void SetPointer(System.IntPtr ptr)
{
    // Adopts the handle without ownership, so Destroy will not free it. Any handle held before is
    // overwritten, not freed.
    m_classPointer = ptr;
    m_isClassPointerFromCreate = false;
}
} // end of class WGBarcodeContext
} // namespace IDRSNET
