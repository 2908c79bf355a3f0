/*
 * Wraps one native page style font object from idrsc16.dll so managed code can read and change it
 * through the native library's exported C functions. Each call passes the held handle and a fresh
 * idrs_exception that the native side fills, and an ErrorCode above zero is rethrown as
 * CIDRSException. The handle comes from Create, which makes this wrapper its owner, or from the
 * constructor or SetPointer. Destroy and Dispose free the handle only when this wrapper owns it.
 * Getters and setters move a font size, a font stretch and a linked CPageFont between managed and
 * native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace IDRSNET
{
internal class WGPageStyleFont : WrapperGlue, IDisposable
{
    // -- Helper methods --

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleFont_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleFont_Destroy(System.IntPtr argCPageStyleFont, ref idrs_exception pargException);

    /// <summary>
    /// Returns 1 when the given handle refers to a null native object, which GetPageFont uses to
    /// decide whether to hand back a wrapper or null.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int IsNullObject(System.IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleFont_GetPageFont(System.IntPtr argCPageStyleFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int CPageStyleFont_GetFontSize(System.IntPtr argCPageStyleFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int CPageStyleFont_GetFontStretch(System.IntPtr argCPageStyleFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleFont_SetPageFont(System.IntPtr argCPageStyleFont, System.IntPtr argPageFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleFont_SetFontSize(System.IntPtr argCPageStyleFont, int iFontSize, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleFont_SetFontStretch(System.IntPtr argCPageStyleFont, int iFontStretch, ref idrs_exception pargException);



    // -- Constructors --

    internal WGPageStyleFont(System.IntPtr ptr, bool isFromCreate = false)
    {
        // Runs WrapperGlue.SetDllImportResolver before any import in this class is called; passing
        // isFromCreate as true makes this wrapper the owner of ptr, so Destroy will free it.
        WrapperGlue.SetDllImportResolver();
        m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal System.IntPtr Create()
    {
        idrs_exception pargException = new idrs_exception();
        // Clearing the owner flag before the native call means that if creation reports an error
        // and this throws, Destroy will not try to free whatever handle was stored.
        m_isClassPointerFromCreate = false;
        m_classPointer = CPageStyleFont_Create(ref pargException);
        // Only an ErrorCode above zero counts as failure: 0 passes through, while 2 throws.
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // Ownership is recorded only after a successful create, so a later Destroy frees exactly
        // this handle.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }



    // -- Method wrappers --

    internal CPageFont GetPageFont()
    {
        idrs_exception pargException = new idrs_exception();
        System.IntPtr ret = CPageStyleFont_GetPageFont(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // The returned handle is wrapped as owned before the null test, so a null result is
        // released through Dispose rather than reaching the caller.
        CPageFont obj = new CPageFont(ret, true);
        if (IsNullObject(ret) == 1)
        {
            obj.Dispose();
            return null;
        }
        return obj;
    }

    internal int GetFontSize()
    {
        idrs_exception pargException = new idrs_exception();
        int ret = CPageStyleFont_GetFontSize(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal int GetFontStretch()
    {
        idrs_exception pargException = new idrs_exception();
        int ret = CPageStyleFont_GetFontStretch(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal void SetPageFont(CPageFont argPageFont)
    {
        idrs_exception pargException = new idrs_exception();
        // A null font is sent as IntPtr.Zero; otherwise the font wrapper's current handle is
        // passed.
        CPageStyleFont_SetPageFont(m_classPointer, (null == argPageFont ? System.IntPtr.Zero : argPageFont.GetPointer()), ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetFontSize(int iFontSize)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleFont_SetFontSize(m_classPointer, iFontSize, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetFontStretch(int iFontStretch)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleFont_SetFontStretch(m_classPointer, iFontStretch, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }


    /*Class Wrappers Programmer Interface*/
    internal WGPageStyleFont()
    {
        WrapperGlue.SetDllImportResolver();
        
    }


	// Methods

	internal void Destroy()
	{
		// Handles not owned here and handles already freed are skipped. For example, a wrapper
		// built with (ptr, false) returns at once, and a second Destroy after a successful one
		// also returns, so the native object is freed once.
		if (!m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero)
		{
			return;
		}

		idrs_exception aex = new idrs_exception();

		CPageStyleFont_Destroy(m_classPointer, ref aex);
		if (aex.ErrorCode > 0)
		{
			throw new CIDRSException(aex);
		}

		// The handle is zeroed only after the native destroy succeeds; if it throws, the handle
		// stays set and owned.
		m_classPointer = System.IntPtr.Zero;
	}

	public void Dispose()
	{
		Destroy();
		GC.SuppressFinalize(this);
	}
	
	internal System.IntPtr GetPointer()
	{
		return m_classPointer;
	}
	
	internal void SetPointer(System.IntPtr ptr)
	{
		m_classPointer = ptr;
		// Adopts ptr without ownership, so Destroy leaves it for its creator to free.
		m_isClassPointerFromCreate = false;
	}
    
}

}
