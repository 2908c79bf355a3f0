/*
 * Wraps one native page style paragraph object from idrsc16.dll. It exposes the paragraph's
 * alignment, margins, main and drop cap fonts, foreground and background colors, first line
 * indentation, tabulation stops and line height. Every method passes the held handle and a fresh
 * idrs_exception to an exported C function and throws CIDRSException when ErrorCode is above zero.
 * Margins and colors are copied into interop structs, passed by reference and written back into
 * the caller's object after a successful set. Font getters wrap returned handles in new
 * CPageStyleFont objects. The tabulation getter caches one array wrapper, which Destroy disposes
 * before freeing an owned native paragraph.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace IDRSNET
{
internal class WGPageStyleParagraph : WrapperGlue, IDisposable
{
    // -- Helper methods --

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void ArrayInterface_Destroy(System.IntPtr pargArray, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleParagraph_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_Destroy(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    /// <summary>
    /// Returns 1 when the handle refers to a null native object; both font getters use it to turn a
    /// null native font into a null result.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int IsNullObject(System.IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static HorizontalAlignment CPageStyleParagraph_GetHorizontalAlignment(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static MarginInfo CPageStyleParagraph_GetMargins(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleParagraph_GetFont(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleParagraph_GetDropCapFont(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    /// <summary>
    /// Both color getters bind to entry points with an _internal suffix and return IDRS_COLOR2,
    /// whereas the color setters take IDRS_COLOR; each getter converts the result into a
    /// CIDRSColor.
    /// </summary>
    [DllImport("idrsc16.dll", EntryPoint = "CPageStyleParagraph_GetForegroundColor_internal", CallingConvention = CallingConvention.Cdecl)]
    private extern static IDRS_COLOR2 CPageStyleParagraph_GetForegroundColor(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", EntryPoint = "CPageStyleParagraph_GetBackgroundColor_internal", CallingConvention = CallingConvention.Cdecl)]
    private extern static IDRS_COLOR2 CPageStyleParagraph_GetBackgroundColor(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int CPageStyleParagraph_GetFirstLineIndentation(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static System.IntPtr CPageStyleParagraph_GetPageStyleTabulations(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static int CPageStyleParagraph_GetLineHeight(System.IntPtr argCPageStyleParagraph, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetHorizontalAlignment(System.IntPtr argCPageStyleParagraph, HorizontalAlignment evHorizontalAlignment, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetMargins(System.IntPtr argCPageStyleParagraph, ref MarginInfo stMargins, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetFont(System.IntPtr argCPageStyleParagraph, System.IntPtr argFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetDropCapFont(System.IntPtr argCPageStyleParagraph, System.IntPtr argDropCapFont, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetForegroundColor(System.IntPtr argCPageStyleParagraph, ref IDRS_COLOR stColor, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetBackgroundColor(System.IntPtr argCPageStyleParagraph, ref IDRS_COLOR stColor, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetFirstLineIndentation(System.IntPtr argCPageStyleParagraph, int iFirstLineIndentation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetPageStyleTabulations(System.IntPtr argCPageStyleParagraph, System.IntPtr xPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private extern static void CPageStyleParagraph_SetLineHeight(System.IntPtr argCPageStyleParagraph, int iLineHeight, ref idrs_exception pargException);



    // -- Constructors --

    internal WGPageStyleParagraph(System.IntPtr ptr, bool isFromCreate = false)
    {
        // isFromCreate set to true hands ownership of ptr to this wrapper, so Destroy will free
        // it; with the default false, it never does.
        WrapperGlue.SetDllImportResolver();
        m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal System.IntPtr Create()
    {
        idrs_exception pargException = new idrs_exception();
        // The owner flag is cleared first so that a failed native create, which throws below,
        // leaves nothing for Destroy to free.
        m_isClassPointerFromCreate = false;
        m_classPointer = CPageStyleParagraph_Create(ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // Ownership is set only once creation has succeeded.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }



    // -- Method wrappers --

    internal HorizontalAlignment GetHorizontalAlignment()
    {
        idrs_exception pargException = new idrs_exception();
        HorizontalAlignment ret = CPageStyleParagraph_GetHorizontalAlignment(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal CMarginInfo GetMargins()
    {
        idrs_exception pargException = new idrs_exception();
        MarginInfo ret = CPageStyleParagraph_GetMargins(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // A new CMarginInfo is built on every call, so editing the returned object changes nothing
        // natively until it is passed to SetMargins.
        return new CMarginInfo(ret);
    }

    internal CPageStyleFont GetFont()
    {
        idrs_exception pargException = new idrs_exception();
        System.IntPtr ret = CPageStyleParagraph_GetFont(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // The wrapper is created as owner before the null test; when IsNullObject reports 1, it is
        // disposed and null is returned instead.
        CPageStyleFont obj = new CPageStyleFont(ret, true);
        if (IsNullObject(ret) == 1)
        {
            obj.Dispose();
            return null;
        }
        return obj;
    }

    internal CPageStyleFont GetDropCapFont()
    {
        idrs_exception pargException = new idrs_exception();
        System.IntPtr ret = CPageStyleParagraph_GetDropCapFont(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // Follows the same wrap-then-test rule as GetFont, so a paragraph without a drop cap font
        // yields null.
        CPageStyleFont obj = new CPageStyleFont(ret, true);
        if (IsNullObject(ret) == 1)
        {
            obj.Dispose();
            return null;
        }
        return obj;
    }

    internal CIDRSColor GetForegroundColor()
    {
        idrs_exception pargException = new idrs_exception();
        IDRS_COLOR2 ret = CPageStyleParagraph_GetForegroundColor(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // A new CIDRSColor is built from the returned IDRS_COLOR2 on each call.
        return new CIDRSColor(ret);
    }

    internal CIDRSColor GetBackgroundColor()
    {
        idrs_exception pargException = new idrs_exception();
        IDRS_COLOR2 ret = CPageStyleParagraph_GetBackgroundColor(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return new CIDRSColor(ret);
    }

    internal int GetFirstLineIndentation()
    {
        idrs_exception pargException = new idrs_exception();
        int ret = CPageStyleParagraph_GetFirstLineIndentation(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal CIDRSObjArray<CPageStyleTabulation> GetPageStyleTabulations()
    {
        idrs_exception pargException = new idrs_exception();
        System.IntPtr ret = CPageStyleParagraph_GetPageStyleTabulations(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        // For example, if the first call returns array handle P, P is wrapped and cached. If a
        // later call returns P again, that returned interface is destroyed and the same cached
        // wrapper comes back. If a call returns Q, a new wrapper for Q replaces the cache.
        if (null == m_objarrGetPageStyleTabulations)
        {
            m_objarrGetPageStyleTabulations = new CIDRSObjArray<CPageStyleTabulation>(ret, true);
        }
        else if (m_objarrGetPageStyleTabulations.IsArrayPtrDifferent(ret))
        {
            m_objarrGetPageStyleTabulations = new CIDRSObjArray<CPageStyleTabulation>(ret, true);
        }
        else
        {
            // Reached when the cached wrapper reports the same array pointer; the freshly returned
            // interface is passed to ArrayInterface_Destroy, and any error it reports is rethrown
            // before the cached wrapper is returned.
            ArrayInterface_Destroy(ret, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        return m_objarrGetPageStyleTabulations;
    }
        /// <summary>
        /// Holds the last array wrapper built by GetPageStyleTabulations, so repeated calls that
        /// see an unchanged pointer return one instance; an owning Destroy disposes it.
        /// </summary>
        internal CIDRSObjArray<CPageStyleTabulation> m_objarrGetPageStyleTabulations;

    internal int GetLineHeight()
    {
        idrs_exception pargException = new idrs_exception();
        int ret = CPageStyleParagraph_GetLineHeight(m_classPointer, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        return ret;
    }

    internal void SetHorizontalAlignment(HorizontalAlignment evHorizontalAlignment)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleParagraph_SetHorizontalAlignment(m_classPointer, evHorizontalAlignment, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetMargins(CMarginInfo stMargins)
    {
        idrs_exception pargException = new idrs_exception();
        // The margins are copied into an interop struct passed by reference. After a successful
        // call, the struct's contents are copied back into stMargins; if the native call reports
        // an error, stMargins is left as it was.
        MarginInfo margins = new MarginInfo(stMargins);
        CPageStyleParagraph_SetMargins(m_classPointer, ref margins, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        stMargins.Update(margins);
    }

    internal void SetFont(CPageStyleFont argFont)
    {
        idrs_exception pargException = new idrs_exception();
        // A null font is sent as IntPtr.Zero; otherwise the font wrapper's current handle is
        // passed.
        CPageStyleParagraph_SetFont(m_classPointer, (null == argFont ? System.IntPtr.Zero : argFont.GetPointer()), ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetDropCapFont(CPageStyleFont argDropCapFont)
    {
        idrs_exception pargException = new idrs_exception();
        // Same null rule as SetFont: null becomes IntPtr.Zero.
        CPageStyleParagraph_SetDropCapFont(m_classPointer, (null == argDropCapFont ? System.IntPtr.Zero : argDropCapFont.GetPointer()), ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetForegroundColor(CIDRSColor stColor)
    {
        idrs_exception pargException = new idrs_exception();
        // The color goes through an IDRS_COLOR passed by reference and is copied back into stColor
        // only when the native call succeeds.
        IDRS_COLOR color = new IDRS_COLOR(stColor);
        CPageStyleParagraph_SetForegroundColor(m_classPointer, ref color, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        stColor.Update(color);
    }

    internal void SetBackgroundColor(CIDRSColor stColor)
    {
        idrs_exception pargException = new idrs_exception();
        // Handled like SetForegroundColor: copied in, passed by reference and written back after
        // success.
        IDRS_COLOR color = new IDRS_COLOR(stColor);
        CPageStyleParagraph_SetBackgroundColor(m_classPointer, ref color, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
        stColor.Update(color);
    }

    internal void SetFirstLineIndentation(int iFirstLineIndentation)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleParagraph_SetFirstLineIndentation(m_classPointer, iFirstLineIndentation, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetPageStyleTabulations(CIDRSObjArray<CPageStyleTabulation> xPageStyleTabulation)
    {
        idrs_exception pargException = new idrs_exception();
        // Unlike the font setters, this has no null substitution, so a null array throws
        // NullReferenceException before the native call.
        CPageStyleParagraph_SetPageStyleTabulations(m_classPointer, xPageStyleTabulation.GetPointer(), ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }

    internal void SetLineHeight(int iLineHeight)
    {
        idrs_exception pargException = new idrs_exception();
        CPageStyleParagraph_SetLineHeight(m_classPointer, iLineHeight, ref pargException);
        if (pargException.ErrorCode > 0)
            throw new CIDRSException(pargException);
    }


    /*Class Wrappers Programmer Interface*/
    internal WGPageStyleParagraph()
    {
        WrapperGlue.SetDllImportResolver();
        
    }


	// Methods

	internal void Destroy()
	{
		// This early return also skips disposing the cached tabulation array, so a non-owning
		// wrapper leaves that array in place.
		if (!m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero)
		{
			return;
		}
			// The cached tabulation array is disposed before the native paragraph is destroyed.
			if(null != m_objarrGetPageStyleTabulations) 
			{ 
				m_objarrGetPageStyleTabulations.Dispose(); 
			}

		idrs_exception aex = new idrs_exception();

		CPageStyleParagraph_Destroy(m_classPointer, ref aex);
		if (aex.ErrorCode > 0)
		{
			throw new CIDRSException(aex);
		}

		// The handle is cleared only after a successful native destroy, so a repeated Destroy
		// returns at the check above.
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
		// Adopts ptr without ownership, so Destroy will neither free it nor dispose the cached
		// tabulation array.
		m_isClassPointerFromCreate = false;
	}
    
}

}
