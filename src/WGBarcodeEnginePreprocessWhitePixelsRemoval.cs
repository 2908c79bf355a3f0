/*
 * Wraps a native white-pixels-removal preprocess object and passes images to it. An instance
 * either borrows a pointer given to its constructor or SetPointer, or owns one it obtains through
 * Create. Destroy, which Dispose also runs, frees the native object only in the owned case.
 * Preprocess sends the image's pointer to the native routine and returns its result code.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodeEnginePreprocessWhitePixelsRemoval : WrapperGlue, System.IDisposable
{
#region WGExternal 
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodeEnginePreprocessWhitePixelsRemoval_Create2(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeEnginePreprocessWhitePixelsRemoval_Destroy(IntPtr argCBarcodeEnginePreprocessWhitePixelsRemoval, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IDRS_ERROR CBarcodeEnginePreprocessWhitePixelsRemoval_Preprocess(IntPtr argCBarcodeEnginePreprocessWhitePixelsRemoval, IntPtr argImage, ref idrs_exception pargException);
#endregion

    /// <summary>
    /// With the default isFromCreate of false, the given pointer is only borrowed and is never
    /// freed by this wrapper.
    /// </summary>
    internal WGBarcodeEnginePreprocessWhitePixelsRemoval(IntPtr ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = isFromCreate;
    }

#region WGExternalMethodCreate    
    internal IntPtr Create() 
    {
        IDRSNET.idrs_exception PinvokeArgException = new IDRSNET.idrs_exception();
        // The flag is set false ahead of the native create, so a throw leaves the wrapper treating
        // its stored pointer as borrowed.
        m_isClassPointerFromCreate = false;
        m_classPointer=CBarcodeEnginePreprocessWhitePixelsRemoval_Create2(ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new IDRSNET.CIDRSException(PinvokeArgException);
        }
        // Ownership is claimed only after the error check has passed.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }
#endregion

#region WGExternalMethodsList
    /// <summary>
    /// A null image is sent as IntPtr.Zero, and the native side decides the result.
    /// </summary>
    internal IDRS_ERROR Preprocess(CImage argImage) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        IDRS_ERROR result=CBarcodeEnginePreprocessWhitePixelsRemoval_Preprocess(m_classPointer,
    
            
            argImage == null?System.IntPtr.Zero:argImage.GetPointer()
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

#endregion
#region Destroy and IDispose
    internal WGBarcodeEnginePreprocessWhitePixelsRemoval()
    {
        
        SetDllImportResolver();
    }
    /// <summary>
    /// Frees the native object only when Create produced it and the pointer is still non-zero.
    /// </summary>
    internal void Destroy()
    {
        if (this.m_isClassPointerFromCreate && this.m_classPointer != System.IntPtr.Zero)
        {
        idrs_exception PinvokeArgException = new idrs_exception();
        CBarcodeEnginePreprocessWhitePixelsRemoval_Destroy(m_classPointer,
                ref PinvokeArgException);
            if (PinvokeArgException.ErrorCode > 0)
            {
                throw new CIDRSException(PinvokeArgException);
            }
            // Clearing the pointer means a later Destroy or Dispose finds zero and returns without
            // a native call.
            m_classPointer = System.IntPtr.Zero;
        }
    }
    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }
#endregion
    
    internal System.IntPtr GetPointer()
    {
        return this.m_classPointer;
    }
    /// <summary>
    /// Assigning a pointer resets ownership to borrowed, whatever the earlier state was.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = false;
    }
}

}
