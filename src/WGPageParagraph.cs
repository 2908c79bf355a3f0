/*
 * Wraps a native paragraph object held by the idrsc16.dll library, with getters and setters for
 * its bounding polygon, style, text lines, paragraph type and list style. Each method passes the
 * held pointer and a fresh idrs_exception to one exported C function and throws CIDRSException
 * when the returned error code is positive. Object getters wrap the returned handle in a new
 * managed object, or return null when IsNullObject reports an empty native object. The text-line
 * array wrapper is cached and reused across calls. Destroy frees the native paragraph only when
 * this wrapper owns it, meaning it came from Create or a constructor call with isFromCreate true.
 */
using System;
using System.Runtime.InteropServices;
namespace IDRSNET{
internal class WGPageParagraph : WrapperGlue, IDisposable
{
	/// <summary>
	/// Holds the text-line array from the last GetTextLines call. It is returned again while the
	/// native array stays the same, and Destroy disposes it before the paragraph.
	/// </summary>
	internal  CIDRSObjArray<CPageTextLine> m_objarrGetTextLines;

	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraph_Create(ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_Destroy(IntPtr argCPageParagraph, ref idrs_exception pargException);
	/// <summary>
	/// Getters treat exactly 1 as "null object"; any other return value means the handle refers to
	/// a real object.
	/// </summary>
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IsNullObject(IntPtr argCObjPtr);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraph_GetBoundingPolygon(IntPtr argCPageParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_SetBoundingPolygon(IntPtr argCPageParagraph, IntPtr argBoundingPolygon, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraph_GetStyle(IntPtr argCPageParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraph_GetTextLines(IntPtr argCPageParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_SetStyle(IntPtr argCPageParagraph, IntPtr argStyle, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_SetTextLines(IntPtr argCPageParagraph, IntPtr argTextLines, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern ParagraphType CPageParagraph_GetParagraphType(IntPtr argCPageParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraph_GetParagraphListStyle(IntPtr argCPageParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_SetParagraphType(IntPtr argCPageParagraph, ParagraphType evParagraphType, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraph_SetParagraphListStyle(IntPtr argCPageParagraph, IntPtr argPageParagraphListStyle, ref idrs_exception pargException);

	/// <summary>
	/// isFromCreate sets ownership: with the default false the pointer is borrowed, and Destroy
	/// leaves the native paragraph alive.
	/// </summary>
	internal WGPageParagraph(IntPtr ptr, bool isFromCreate = false)
	{
		WrapperGlue.SetDllImportResolver();
		m_classPointer = ptr;
		m_isClassPointerFromCreate = isFromCreate;
	}

	internal IntPtr Create()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// The ownership flag is cleared before the native call, so a failed create that throws
		// never leaves this wrapper marked as owning the returned pointer.
		m_isClassPointerFromCreate = false;
		m_classPointer = CPageParagraph_Create(ref exception);

		// Only a positive ErrorCode counts as failure; zero or a negative value is treated as
		// success.
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		m_isClassPointerFromCreate = true;

		return m_classPointer;
	}

	internal CPolygon GetBoundingPolygon()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraph_GetBoundingPolygon(m_classPointer, ref exception);
		
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}

		// The wrapper is built before the null check, so an empty result goes through the same
		// Dispose as any other handle before null is returned.
		CPolygon res = new CPolygon(resPtr, true);

		if (IsNullObject(resPtr) == 1)
		{
			res.Dispose();
			return null;
		}
		else
		{
			return res;
		}
	}

	internal void SetBoundingPolygon(CPolygon argBoundingPolygon)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// A null polygon is sent as IntPtr.Zero, which lets callers clear the value on the native
		// side.
		CPageParagraph_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null)? IntPtr.Zero:argBoundingPolygon.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal CPageStyleParagraph GetStyle()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraph_GetStyle(m_classPointer, ref exception);
		
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}

		CPageStyleParagraph res = new CPageStyleParagraph(resPtr, true);

		if (IsNullObject(resPtr) == 1)
		{
			res.Dispose();
			return null;
		}
		else
		{
			return res;
		}
	}

	internal CIDRSObjArray<CPageTextLine> GetTextLines()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraph_GetTextLines(m_classPointer, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		// On the first call the array is wrapped and cached. On later calls a new wrapper replaces
		// the cache only when the native array pointer has changed.
		if (m_objarrGetTextLines == null)
		{
			m_objarrGetTextLines = new CIDRSObjArray<CPageTextLine>(resPtr, true);
		}
		else
		{
			if (m_objarrGetTextLines.IsArrayPtrDifferent(resPtr))
			{
				m_objarrGetTextLines = new CIDRSObjArray<CPageTextLine>(resPtr, true);
			}
			else
			{
				// The native side returned the array that is already cached, so this extra handle
				// is released and the cached wrapper is returned. Two calls in a row therefore
				// yield the same instance.
				ArrayInterface_Destroy(resPtr, ref exception);
				if (exception.ErrorCode > 0)
				{
					throw new CIDRSException(exception);
				}
			}
		}

		return m_objarrGetTextLines;
	}

	internal void SetStyle(CPageStyleParagraph argStyle)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraph_SetStyle(m_classPointer, (argStyle == null)? IntPtr.Zero:argStyle.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal void SetTextLines(CIDRSObjArray<CPageTextLine> argTextLines)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// Unlike the other setters, there is no null mapping here: a null argument throws
		// NullReferenceException before the native function runs.
		CPageParagraph_SetTextLines(m_classPointer, (argTextLines).GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal ParagraphType GetParagraphType()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		ParagraphType result = CPageParagraph_GetParagraphType(m_classPointer, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		return result;
	}

	internal CPageStyleParagraphList GetParagraphListStyle()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraph_GetParagraphListStyle(m_classPointer, ref exception);
		
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}

		CPageStyleParagraphList res = new CPageStyleParagraphList(resPtr, true);

		if (IsNullObject(resPtr) == 1)
		{
			res.Dispose();
			return null;
		}
		else
		{
			return res;
		}
	}

	internal void SetParagraphType(ParagraphType evParagraphType)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraph_SetParagraphType(m_classPointer, evParagraphType, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal void SetParagraphListStyle(CPageStyleParagraphList argPageParagraphListStyle)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraph_SetParagraphListStyle(m_classPointer, (argPageParagraphListStyle == null)? IntPtr.Zero:argPageParagraphListStyle.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	/// <summary>
	/// This constructor sets no pointer. Create or SetPointer must supply one before any native
	/// call is made.
	/// </summary>
	internal WGPageParagraph()
	{
		WrapperGlue.SetDllImportResolver();
	}

	internal void Destroy()
	{
		// Borrowed or already-cleared pointers are skipped, so calling Destroy on a non-owning
		// wrapper or calling it twice does nothing.
		if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
		{
			return;
		}
		// The cached text-line array is released before the paragraph that produced it.
		if (m_objarrGetTextLines != null) 
		{
			m_objarrGetTextLines.Dispose();
		}

		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraph_Destroy(m_classPointer, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		// The pointer is zeroed only after a successful destroy. If the native call throws, the
		// pointer is kept and ownership stays unchanged.
		m_classPointer = IntPtr.Zero;
	}

	public void Dispose()
	{
		Destroy();
		// If Destroy throws, this line is not reached and finalization stays enabled.
		GC.SuppressFinalize(this);
	}

	internal IntPtr GetPointer()
	{
		return m_classPointer;
	}

	/// <summary>
	/// The new pointer is borrowed, so Destroy will not free it. A pointer owned before this call
	/// is not destroyed here and must be destroyed first.
	/// </summary>
	internal void SetPointer(IntPtr ptr)
	{
		m_classPointer = ptr;
		m_isClassPointerFromCreate = false;
	}
}
}
