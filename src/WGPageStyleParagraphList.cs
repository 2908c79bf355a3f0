/*
 * Wraps one native page style paragraph list object from idrsc16.dll, reading and writing its list
 * type, list style, starting number, post character and coordinate rectangle. Each method passes
 * the held handle and a fresh idrs_exception to an exported C function and throws CIDRSException
 * when ErrorCode comes back above zero. Create makes the wrapper own a new native list, which
 * Destroy or Dispose then frees once. Handles received through SetPointer, or through the
 * constructor with isFromCreate false, are never freed by this wrapper.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace IDRSNET
{
internal class WGPageStyleParagraphList : WrapperGlue, IDisposable
{
    // -- Helper methods --

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleParagraphList_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_Destroy(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int IsNullObject(System.IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static ListType CPageStyleParagraphList_GetListType(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static ListStyle CPageStyleParagraphList_GetListStyle(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    /// <summary>
    /// The starting number crosses the boundary as an unsigned 32-bit value, so it ranges from 0 to
    /// 4294967295 and cannot be negative.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static uint CPageStyleParagraphList_GetStartingNumber(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    /// <summary>
    /// The post character is returned as a raw uint with no character conversion applied on this
    /// side.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static uint CPageStyleParagraphList_GetPostCharacter(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static IDRS_RECT CPageStyleParagraphList_GetCoordinates(System.IntPtr argCPageStyleParagraphList, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_SetListType(System.IntPtr argCPageStyleParagraphList, ListType evListType, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_SetListStyle(System.IntPtr argCPageStyleParagraphList, ListStyle evListStyle, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_SetStartingNumber(System.IntPtr argCPageStyleParagraphList, uint uiStartingNumber, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_SetPostCharacter(System.IntPtr argCPageStyleParagraphList, uint chPostCharacter, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraphList_SetCoordinates(System.IntPtr argCPageStyleParagraphList, ref IDRS_RECT rcCoordinates, ref idrs_exception pargException);



    // -- Constructors --

    internal WGPageStyleParagraphList(System.IntPtr ptr, bool isFromCreate = false)
    {
        // Setting isFromCreate to true hands ownership of ptr to this wrapper, so Destroy will
        // free it; with the default false, it never does.
        WrapperGlue.SetDllImportResolver();
        m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal System.IntPtr Create()
    {
        idrs_exception pargException = new idrs_exception();
        // The owner flag is cleared before the native call so that a failed create, which throws
        // below, gives Destroy nothing to free.
        m_isClassPointerFromCreate = false;
        m_classPointer = CPageStyleParagraphList_Create(ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // Ownership is recorded only after creation succeeds.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }



    // -- Method wrappers --

    internal ListType GetListType()
    {
        idrs_exception pargException = new idrs_exception();
        ListType ret = CPageStyleParagraphList_GetListType(m_classPointer, ref pargException);
        // Only an ErrorCode above zero throws: 0 returns the list type, while 1 raises
        // CIDRSException.
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal ListStyle GetListStyle()
    {
        idrs_exception pargException = new idrs_exception();
        ListStyle ret = CPageStyleParagraphList_GetListStyle(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal uint GetStartingNumber()
    {
        idrs_exception pargException = new idrs_exception();
        uint ret = CPageStyleParagraphList_GetStartingNumber(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal uint GetPostCharacter()
    {
        idrs_exception pargException = new idrs_exception();
        uint ret = CPageStyleParagraphList_GetPostCharacter(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal CIDRSRect GetCoordinates()
    {
        idrs_exception pargException = new idrs_exception();
        IDRS_RECT ret = CPageStyleParagraphList_GetCoordinates(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // A new CIDRSRect is built on every call, so changing it has no native effect until it is
        // passed to SetCoordinates.
        return new CIDRSRect(ret);
    }

    internal void SetListType(ListType evListType)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleParagraphList_SetListType(m_classPointer, evListType, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetListStyle(ListStyle evListStyle)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleParagraphList_SetListStyle(m_classPointer, evListStyle, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetStartingNumber(uint uiStartingNumber)
    {
        idrs_exception pargException = new idrs_exception();
        // Being a uint, the value reaches native code unchanged; a caller's negative int must be
        // converted before it can be passed here.
        CPageStyleParagraphList_SetStartingNumber(m_classPointer, uiStartingNumber, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetPostCharacter(uint chPostCharacter)
    {
        idrs_exception pargException = new idrs_exception();
        // The value is forwarded as the same raw uint that GetPostCharacter returns.
        CPageStyleParagraphList_SetPostCharacter(m_classPointer, chPostCharacter, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetCoordinates(CIDRSRect rcCoordinates)
    {
        idrs_exception pargException = new idrs_exception();
        // The rectangle is copied into an IDRS_RECT passed by reference. Its contents after the
        // call are written back into rcCoordinates only on success; on error the caller's
        // rectangle is left as it was.
        IDRS_RECT coordinates = new IDRS_RECT(rcCoordinates);
        CPageStyleParagraphList_SetCoordinates(m_classPointer, ref coordinates, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        rcCoordinates.Update(coordinates);
    }


    /*Class Wrappers Programmer Interface*/
    internal WGPageStyleParagraphList()
    {
        WrapperGlue.SetDllImportResolver();
        
    }


	// Methods

	internal void Destroy()
	{
		// Non-owned and already cleared handles return here. For example, a wrapper built with
		// (ptr, false), or one whose Destroy already succeeded, makes no native call.
		if (!m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero)
		{
			return;
		}

		idrs_exception aex = new idrs_exception();

		CPageStyleParagraphList_Destroy(m_classPointer, ref aex);
		if (aex.ErrorCode > 0)
		{
			throw new CIDRSException(aex);
		}

		// The handle is cleared only after the native destroy succeeds; if that throws, the handle
		// stays set and owned.
		m_classPointer = System.IntPtr.Zero;
	}

	public void Dispose()
	{
		Destroy();
		// Frees the native list through Destroy, then tells the runtime not to run a finalizer for
		// this wrapper.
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
