/*
 * Reads and writes the settings of a native barcode parameters object through a pointer it never
 * creates or frees. There is no Create, and Dispose only suppresses finalization. Scalar getters
 * and setters pass enum values straight through and convert booleans to and from native ints. The
 * engine configuration array is cached in a field, so repeated reads return the same managed array
 * while the native side keeps returning the same array pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodeParams : WrapperGlue, System.IDisposable
{
#region WGExternal 
#endregion

#region WGExternalMethodsListFields    
    /// <summary>
    /// Cache behind GetEngineConfigs. It is null until the first call and is replaced whenever the
    /// native array pointer changes.
    /// </summary>
    internal CIDRSObjArray<CBarcodeEngineConfig> m_objarrGetEngineConfigs;
#endregion
#region WGExternalReleaseArrayMethodsList
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);
#endregion
#region WGExternalMethodsList
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern RecognitionType CBarcodeParams_GetType(IntPtr argCBarcodeParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern ThreadingMode CBarcodeParams_GetThreadingMode(IntPtr argCBarcodeParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeParams_SetThreadingMode(IntPtr argCBarcodeParams, ThreadingMode evThreadingMode, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Workdepth CBarcodeParams_GetWorkdepth(IntPtr argCBarcodeParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeParams_SetWorkdepth(IntPtr argCBarcodeParams, Workdepth evWorkdepth, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int CBarcodeParams_GetRaiseEngineErrors(IntPtr argCBarcodeParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeParams_SetRaiseEngineErrors(IntPtr argCBarcodeParams, int bRaiseEngineErrors, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodeParams_GetEngineConfigs(IntPtr argCBarcodeParams, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CBarcodeParams_SetEngineConfigs(IntPtr argCBarcodeParams, IntPtr argxEngineConfigs, ref idrs_exception pargException);
#endregion

    /// <summary>
    /// Stores the given pointer; every getter and setter below acts on it, so it must point at a
    /// live native object.
    /// </summary>
    internal WGBarcodeParams(IntPtr ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = isFromCreate;
    }

#region WGExternalMethodsList
    /// <summary>
    /// This method has the same signature as object.GetType and hides it. A call through a
    /// WGBarcodeParams reference reaches this method, while a call through an object reference
    /// still reaches Object.GetType.
    /// </summary>
    internal RecognitionType GetType() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeParams_GetType(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

    internal ThreadingMode GetThreadingMode() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeParams_GetThreadingMode(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

    internal void SetThreadingMode(ThreadingMode evThreadingMode) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        CBarcodeParams_SetThreadingMode(m_classPointer,
    
            
            evThreadingMode
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }
    }

    internal Workdepth GetWorkdepth() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeParams_GetWorkdepth(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

    internal void SetWorkdepth(Workdepth evWorkdepth) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        CBarcodeParams_SetWorkdepth(m_classPointer,
    
            
            evWorkdepth
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }
    }

    internal bool GetRaiseEngineErrors() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeParams_GetRaiseEngineErrors(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // The native int becomes true for any nonzero value; only 0 gives false.
        if (result!=0)
        {
            return true;
        }
        return false;
    }

    internal void SetRaiseEngineErrors(bool bRaiseEngineErrors) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        // The native side receives 1 for true and 0 for false.
        CBarcodeParams_SetRaiseEngineErrors(m_classPointer,
    
            
            bRaiseEngineErrors?1:0
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }
    }

    /// <summary>
    /// Each native call returns an array pointer. Example: the first call wraps pointer P in a new
    /// cached array. A second call that returns P again destroys that extra handle and returns the
    /// same cached object. A call that returns a different pointer Q replaces the cache with a new
    /// wrapper.
    /// </summary>
    internal CIDRSObjArray<CBarcodeEngineConfig> GetEngineConfigs() 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeParams_GetEngineConfigs(m_classPointer
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // First call: no cached array yet, so the returned pointer is wrapped with ownership flag
        // true.
        if (m_objarrGetEngineConfigs==null)
        {
            m_objarrGetEngineConfigs = new CIDRSObjArray<CBarcodeEngineConfig>(result, true);
        }
        else if (m_objarrGetEngineConfigs.IsArrayPtrDifferent(result))
        {
            // The earlier cached wrapper is replaced, not disposed, in this method.
            m_objarrGetEngineConfigs = new CIDRSObjArray<CBarcodeEngineConfig>(result, true);
        }
        else
        {
            // Same pointer as the cache: this returned handle is released, since the cached
            // wrapper already stands for it. The exception struct is reused here, and its
            // ErrorCode passed the check above.
            ArrayInterface_Destroy(result, ref PinvokeArgException);
            if (PinvokeArgException.ErrorCode > 0)
            {
                throw new CIDRSException(PinvokeArgException);
            }
        }
        return m_objarrGetEngineConfigs;
    }

    internal void SetEngineConfigs(CIDRSObjArray<CBarcodeEngineConfig> argxEngineConfigs) 
    {
        idrs_exception PinvokeArgException = new idrs_exception();
        // No null check here: a null argxEngineConfigs throws NullReferenceException before the
        // native call.
        CBarcodeParams_SetEngineConfigs(m_classPointer,
    
            
            argxEngineConfigs.GetPointer()
        
    
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }
    }

#endregion
#region Destroy and IDispose
    internal WGBarcodeParams()
    {
        
        SetDllImportResolver();
    }
    /// <summary>
    /// Releases no native object, because this wrapper never creates one.
    /// </summary>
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
    /// Replaces the pointer the accessors use and marks it as borrowed.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
        this.m_classPointer = ptr;
        this.m_isClassPointerFromCreate = false;
    }
}

}
