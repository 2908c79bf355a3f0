/*
 * Bridges managed barcode engines to the native engine registry through static calls only.
 * Registration wraps a managed IBarcodeEngine in a WGBarcodeEngineHelper and hands the helper's
 * native pointer to the library. The helper is then kept in a shared static dictionary keyed by
 * the engine's unique identifier, and unregistration removes and destroys it. Lookups by index or
 * identifier return the native pointer wrapped in a WGBarcodeEngineImplement. Every call first
 * runs WrapperGlue.SetDllImportResolver and turns a positive native error code into a
 * CIDRSException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IDRSNET
{
internal class WGBarcodeEngineManager : WrapperGlue
{
    #region WGExternal
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IDRS_ERROR CBarcodeEngineManager_RegisterBarcodeEngine(IntPtr argBarcodeEngine, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IDRS_ERROR CBarcodeEngineManager_UnregisterBarcodeEngine(BarcodeEngineIdentifier evBarcodeUID, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern uint CBarcodeEngineManager_GetBarcodeEngineCount(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodeEngineManager_GetAt(uint uiIndex, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int CBarcodeEngineManager_IsBarcodeEngineRegistered(BarcodeEngineIdentifier evBarcodeUID, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CBarcodeEngineManager_GetEngineByUniqueIdentifier(BarcodeEngineIdentifier evBarcodeUID, ref idrs_exception pargException);
    #endregion

    #region WGExternalFields
    /// <summary>
    /// Keeps each helper registered here referenced by its identifier, so the managed object is not
    /// collected while the native side holds its pointer. Only engines registered through
    /// RegisterBarcodeEngine appear in it.
    /// </summary>
    private static Dictionary<BarcodeEngineIdentifier, WGBarcodeEngineHelper> m_objBarcodeEngineHelpers_static = new Dictionary<BarcodeEngineIdentifier, WGBarcodeEngineHelper>();
    #endregion

    #region WGExternalMethodsList
    // Static Methods
    internal static IDRS_ERROR RegisterBarcodeEngine(IBarcodeEngine argBarcodeEngine) 
    {
        // These are static entry points with no instance constructor to set the resolver, so each
        // method sets it before its native call.
        WrapperGlue.SetDllImportResolver();
        // The helper is built before the native call, so a registration that throws leaves it out
        // of the dictionary.
        WGBarcodeEngineHelper objBarcodeEngineHelper = new WGBarcodeEngineHelper(argBarcodeEngine);
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_RegisterBarcodeEngine(objBarcodeEngineHelper.GetPointer()
    
            
        ,ref PinvokeArgException);
        // Only a positive ErrorCode counts as failure; zero or a negative value lets the native
        // IDRS_ERROR reach the caller unchanged.
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // Indexer assignment, unlike Add, does not throw on a repeated identifier: a second helper
        // with the same identifier replaces the earlier entry.
        m_objBarcodeEngineHelpers_static[objBarcodeEngineHelper.GetBarcodeEngineUniqueIdentifier()] = objBarcodeEngineHelper;
        return result;
    }

    internal static IDRS_ERROR UnregisterBarcodeEngine(BarcodeEngineIdentifier evBarcodeUID) 
    {
        WrapperGlue.SetDllImportResolver();
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_UnregisterBarcodeEngine(evBarcodeUID
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // The native unregister runs first, so if it throws, the helper stays stored. An
        // identifier with no stored helper, such as one never registered here, skips Destroy.
        if (m_objBarcodeEngineHelpers_static.Remove(evBarcodeUID, out WGBarcodeEngineHelper objBarcodeEngineHelper))
        {
            objBarcodeEngineHelper.Destroy();
        }
        return result;
    }

    internal static uint GetBarcodeEngineCount() 
    {
        WrapperGlue.SetDllImportResolver();
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_GetBarcodeEngineCount(ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        return result;
    }

    internal static IBarcodeEngine GetAt(uint uiIndex) 
    {
        WrapperGlue.SetDllImportResolver();
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_GetAt(uiIndex
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // The false flag is the isFromCreate value, which the wrapper classes in this document use
        // to mark a pointer they did not create.
        return new WGBarcodeEngineImplement(result, false);
    }

    internal static bool IsBarcodeEngineRegistered(BarcodeEngineIdentifier evBarcodeUID) 
    {
        WrapperGlue.SetDllImportResolver();
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_IsBarcodeEngineRegistered(evBarcodeUID
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // Any nonzero native int, for example 1 or -1, becomes true; only 0 gives false.
        if (result!=0)
        {
            return true;
        }
        return false;
    }

    internal static IBarcodeEngine GetEngineByUniqueIdentifier(BarcodeEngineIdentifier evBarcodeUID) 
    {
        WrapperGlue.SetDllImportResolver();
        idrs_exception PinvokeArgException = new idrs_exception();
        var result=CBarcodeEngineManager_GetEngineByUniqueIdentifier(evBarcodeUID
    
            
        ,ref PinvokeArgException);
        if (PinvokeArgException.ErrorCode > 0)
        {
            throw new CIDRSException(PinvokeArgException);
        }        
        // As in GetAt, the native pointer is wrapped directly with the false ownership flag.
        return new WGBarcodeEngineImplement(result, false);
    }

    #endregion
}

}
