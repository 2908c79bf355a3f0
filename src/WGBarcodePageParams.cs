/*
 * Wraps a native barcode page-parameters object and the barcode context attached to it. It owns a
 * pointer that it creates itself, with or without an initial context, or borrows one passed in.
 * Destroy frees only an owned, non-zero pointer, and Dispose delegates to it. GetContext and
 * SetContext move the context between a managed CBarcodeContext wrapper and the native object. A
 * null context is sent as a zero pointer, and a null native object comes back as null.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodePageParams : WrapperGlue, System.IDisposable
{
#region WGExternal 
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodePageParams_Create(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodePageParams_Create2(IntPtr argBarcodeContext, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodePageParams_Destroy(IntPtr argCBarcodePageParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodePageParams_GetContext(IntPtr argCBarcodePageParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodePageParams_SetContext(IntPtr argCBarcodePageParams, IntPtr argContext, ref idrs_exception pargException);
#endregion

    /// <summary>
    /// Borrows the pointer unless isFromCreate is true, in which case Destroy will free it.
    /// </summary>
    internal WGBarcodePageParams(IntPtr ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = isFromCreate;
    }

#region WGExternalMethodCreate    
    internal IntPtr Create() 
    {
        IDRSNET.idrs_exception PinvokeArgException = new IDRSNET.idrs_exception();
        // Ownership is dropped before the native call, so a failed create does not leave an owned
        // pointer behind.
        m_isClassPointerFromCreate = false;
        m_classPointer=CBarcodePageParams_Create(ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new IDRSNET.CIDRSException(PinvokeArgException);
        }
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }
#endregion
#region WGExternalMethodCreate    
    /// <summary>
    /// Same sequence as the parameterless Create, but the new native object starts with the given
    /// context.
    /// </summary>
    internal IntPtr Create(CBarcodeContext argBarcodeContext) 
    {
        IDRSNET.idrs_exception PinvokeArgException = new IDRSNET.idrs_exception();
        m_isClassPointerFromCreate = false;
        // A null context is passed as IntPtr.Zero instead of throwing when GetPointer is called.
        m_classPointer=CBarcodePageParams_Create2(argBarcodeContext == null?System.IntPtr.Zero:argBarcodeContext.GetPointer()
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new IDRSNET.CIDRSException(PinvokeArgException);
        }
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }
#endregion

#region WGExternalMethodsList
    internal CBarcodeContext GetContext() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodePageParams_GetContext(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // The wrapper is built with true before the null test, so on the null path it is disposed
        // again rather than returned.
        CBarcodeContext context = new CBarcodeContext(result, true);
        // IsNullObject returning exactly 1 marks a null native context; the caller then gets null
        // instead of an empty wrapper.
        if (IsNullObject(result) == 1)
        {
            context.Dispose();
            return null;
        }
        return context;
    }

    internal void SetContext(CBarcodeContext argContext) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        // Passing null sends IntPtr.Zero, which lets the native side receive a null context.
        CBarcodePageParams_SetContext(m_classPointer,
    
            
            argContext == null?System.IntPtr.Zero:argContext.GetPointer()
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }
    }

#endregion
#region Destroy and IDispose
    internal WGBarcodePageParams()
    {
        
        SetDllImportResolver();
    }
    internal void Destroy()
    {
        // Borrowed or already zeroed pointers are left alone, so only a Create result is ever
        // destroyed here.
        if (this.m_isClassPointerFromCreate && this.m_classPointer != System.IntPtr.Zero)
        {
        idrs_exception PinvokeArgException = new idrs_exception();
        CBarcodePageParams_Destroy(m_classPointer,
                ref PinvokeArgException);
            if (PinvokeArgException.ErrorCode > 0)
            {
                throw new CIDRSException(PinvokeArgException);
            }
            // Zeroing after a successful destroy makes repeated Destroy or Dispose calls return
            // without a native call.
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
    /// The new pointer is treated as borrowed, so Destroy will not free it.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = false;
    }
}

}
