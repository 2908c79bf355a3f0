/*
 * Either borrows a native dither-removal preprocess object or owns one made through Create, and
 * forwards images to it. Only a pointer obtained by Create is marked as owned. Destroy, which
 * Dispose calls, frees only an owned pointer. Preprocess hands the image's native pointer to the
 * native routine and returns its result code.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodeEnginePreprocessDitherRemoval : WrapperGlue, System.IDisposable
{
#region WGExternal 
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodeEnginePreprocessDitherRemoval_Create2(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeEnginePreprocessDitherRemoval_Destroy(IntPtr argCBarcodeEnginePreprocessDitherRemoval, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IDRS_ERROR CBarcodeEnginePreprocessDitherRemoval_Preprocess(IntPtr argCBarcodeEnginePreprocessDitherRemoval, IntPtr argImage, ref idrs_exception pargException);
#endregion

    /// <summary>
    /// Wraps a pointer made elsewhere. Pass isFromCreate as true only when Destroy should free that
    /// pointer.
    /// </summary>
    internal WGBarcodeEnginePreprocessDitherRemoval(IntPtr ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = isFromCreate;
    }

#region WGExternalMethodCreate    
    internal IntPtr Create() 
    {
        IDRSNET.idrs_exception PinvokeArgException = new IDRSNET.idrs_exception();
        // Ownership is cleared before the native call, so if it throws, Destroy will not free
        // whatever pointer ends up stored.
        m_isClassPointerFromCreate = false;
        m_classPointer=CBarcodeEnginePreprocessDitherRemoval_Create2(ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new IDRSNET.CIDRSException(PinvokeArgException);
        }
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }
#endregion

#region WGExternalMethodsList
    /// <summary>
    /// A null image reaches the native routine as IntPtr.Zero rather than failing on the managed
    /// side.
    /// </summary>
    internal IDRS_ERROR Preprocess(CImage argImage) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        IDRS_ERROR result=CBarcodeEnginePreprocessDitherRemoval_Preprocess(m_classPointer,
    
            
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
    /// <summary>
    /// Leaves the pointer unset, so Create or SetPointer must run before Preprocess can work on a
    /// native object.
    /// </summary>
    internal WGBarcodeEnginePreprocessDitherRemoval()
    {
        
        SetDllImportResolver();
    }
    internal void Destroy()
    {
        // Skips borrowed pointers and a zero pointer. A wrapper built with isFromCreate false
        // therefore never frees native memory.
        if (this.m_isClassPointerFromCreate && this.m_classPointer != System.IntPtr.Zero)
        {
        idrs_exception PinvokeArgException = new idrs_exception();
        CBarcodeEnginePreprocessDitherRemoval_Destroy(m_classPointer,
                ref PinvokeArgException);
            if (PinvokeArgException.ErrorCode > 0)
            {
                throw new CIDRSException(PinvokeArgException);
            }
            // Zeroing after a successful destroy makes a second Destroy or Dispose do nothing. If
            // the native destroy throws, the pointer is kept.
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
    /// Storing a new pointer also drops ownership, so Destroy will not free either the old or the
    /// new pointer.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = false;
    }
}

}
