/*
 * Borrows a pointer to a native barcode-specific options object and reads its barcode type. It has
 * no Create, and Dispose only suppresses finalization without releasing the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodeSpecificOptions : WrapperGlue, System.IDisposable
{
#region WGExternal 
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);
#endregion

#region WGExternalMethodsList
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern BarcodeType CBarcodeSpecificOptions_GetBarcodeType(IntPtr argCBarcodeSpecificOptions, ref idrs_exception pargException);
#endregion

    internal WGBarcodeSpecificOptions(IntPtr ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = isFromCreate;
    }

#region WGExternalMethodsList
    /// <summary>
    /// Returns the native enum value unchanged once no positive error code is reported. The pointer
    /// must first be set by the constructor or by SetPointer.
    /// </summary>
    internal BarcodeType GetBarcodeType() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeSpecificOptions_GetBarcodeType(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

#endregion
#region Destroy and IDispose
    internal WGBarcodeSpecificOptions()
    {
        
        SetDllImportResolver();
    }
    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
#endregion
    
    internal System.IntPtr GetPointer()
    {
        return this.m_classPointer;
    }
    /// <summary>
    /// Swaps the pointer GetBarcodeType reads and marks it as borrowed.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = false;
    }
}

}
