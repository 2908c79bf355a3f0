/*
 * Wraps a native paragraphs-group object from idrsc16.dll, exposing its bounding polygon,
 * paragraph style, list style, paragraph type and member paragraphs. Every accessor calls a single
 * exported C function with the group pointer and a new idrs_exception, then raises CIDRSException
 * if the error code is above zero. Getters for polygon and styles return freshly built wrappers,
 * or null when the native handle is a null object. The paragraph array is kept in a field and
 * handed back again when the native side returns the same array. Ownership comes from Create or
 * from constructing with isFromCreate true. Only an owning wrapper frees the group, after first
 * disposing the cached paragraph array.
 */
using System;
using System.Runtime.InteropServices;
namespace IDRSNET{
internal class WGPageParagraphsGroup : WrapperGlue, IDisposable
{
	/// <summary>
	/// Cache for GetParagraphs: it is replaced when the native array pointer changes and disposed
	/// by Destroy ahead of the group itself.
	/// </summary>
	internal  CIDRSObjArray<CPageParagraph> m_objarrGetParagraphs;

	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraphsGroup_Create(ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_Destroy(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	/// <summary>
	/// A return of exactly 1 marks the handle as a null object; the getters compare only against 1.
	/// </summary>
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IsNullObject(IntPtr argCObjPtr);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraphsGroup_GetBoundingPolygon(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_SetBoundingPolygon(IntPtr argCPageParagraphsGroup, IntPtr argBoundingPolygon, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraphsGroup_GetStyle(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraphsGroup_GetParagraphs(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_SetStyle(IntPtr argCPageParagraphsGroup, IntPtr argPageStyleParagraph, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_SetParagraphs(IntPtr argCPageParagraphsGroup, IntPtr xParagraphs, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern ParagraphType CPageParagraphsGroup_GetParagraphType(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr CPageParagraphsGroup_GetParagraphListStyle(IntPtr argCPageParagraphsGroup, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_SetParagraphType(IntPtr argCPageParagraphsGroup, ParagraphType evParagraphType, ref idrs_exception pargException);
	[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void CPageParagraphsGroup_SetParagraphListStyle(IntPtr argCPageParagraphsGroup, IntPtr argPageParagraphList, ref idrs_exception pargException);

	/// <summary>
	/// With isFromCreate left false, the wrapper only borrows ptr, and Destroy will not call the
	/// native destroy function on it.
	/// </summary>
	internal WGPageParagraphsGroup(IntPtr ptr, bool isFromCreate = false)
	{
		WrapperGlue.SetDllImportResolver();
		m_classPointer = ptr;
		m_isClassPointerFromCreate = isFromCreate;
	}

	internal IntPtr Create()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// The flag is reset before the native call and set again only after a success. An
		// exception from a failed create therefore leaves the wrapper non-owning.
		m_isClassPointerFromCreate = false;
		m_classPointer = CPageParagraphsGroup_Create(ref exception);

		// Failure is signalled only by ErrorCode greater than zero.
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

		IntPtr resPtr = CPageParagraphsGroup_GetBoundingPolygon(m_classPointer, ref exception);
		
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}

		// The handle is wrapped before testing for a null object, so the empty case is disposed
		// through the wrapper rather than returned.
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

		// A null argument becomes IntPtr.Zero for the native setter.
		CPageParagraphsGroup_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null)? IntPtr.Zero:argBoundingPolygon.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal CPageStyleParagraph GetStyle()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraphsGroup_GetStyle(m_classPointer, ref exception);
		
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}

		// Same pattern as GetBoundingPolygon: wrap first, then dispose and return null if the
		// native style is a null object.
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

	internal CIDRSObjArray<CPageParagraph> GetParagraphs()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		IntPtr resPtr = CPageParagraphsGroup_GetParagraphs(m_classPointer, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		// The first call caches a new wrapper. Later calls keep the cache unless
		// IsArrayPtrDifferent reports a new native array, in which case a new wrapper takes its
		// place.
		if (m_objarrGetParagraphs == null)
		{
			m_objarrGetParagraphs = new CIDRSObjArray<CPageParagraph>(resPtr, true);
		}
		else
		{
			if (m_objarrGetParagraphs.IsArrayPtrDifferent(resPtr))
			{
				m_objarrGetParagraphs = new CIDRSObjArray<CPageParagraph>(resPtr, true);
			}
			else
			{
				// When the returned array matches the cached one, the duplicate handle from this
				// call is freed and the existing wrapper is returned, so callers see one instance
				// per native array.
				ArrayInterface_Destroy(resPtr, ref exception);
				if (exception.ErrorCode > 0)
				{
					throw new CIDRSException(exception);
				}
			}
		}

		return m_objarrGetParagraphs;
	}

	internal void SetStyle(CPageStyleParagraph argPageStyleParagraph)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraphsGroup_SetStyle(m_classPointer, (argPageStyleParagraph == null)? IntPtr.Zero:argPageStyleParagraph.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal void SetParagraphs(CIDRSObjArray<CPageParagraph> xParagraphs)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// xParagraphs is dereferenced without a null check, so passing null throws
		// NullReferenceException before reaching native code.
		CPageParagraphsGroup_SetParagraphs(m_classPointer, (xParagraphs).GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal ParagraphType GetParagraphType()
	{
		idrs_exception exception;
		exception = new idrs_exception();

		ParagraphType result = CPageParagraphsGroup_GetParagraphType(m_classPointer, ref exception);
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

		IntPtr resPtr = CPageParagraphsGroup_GetParagraphListStyle(m_classPointer, ref exception);
		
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

		CPageParagraphsGroup_SetParagraphType(m_classPointer, evParagraphType, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	internal void SetParagraphListStyle(CPageStyleParagraphList argPageParagraphList)
	{
		idrs_exception exception;
		exception = new idrs_exception();

		// Null is mapped to IntPtr.Zero, as in the other object setters.
		CPageParagraphsGroup_SetParagraphListStyle(m_classPointer, (argPageParagraphList == null)? IntPtr.Zero:argPageParagraphList.GetPointer(), ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
	}

	/// <summary>
	/// No pointer is assigned here. One must come from Create or SetPointer before the accessors
	/// are used.
	/// </summary>
	internal WGPageParagraphsGroup()
	{
		WrapperGlue.SetDllImportResolver();
	}

	internal void Destroy()
	{
		// Does nothing for a borrowed pointer or one already cleared, so repeated calls are
		// harmless.
		if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
		{
			return;
		}
		// The paragraph array taken from this group is disposed before the group is destroyed.
		if (m_objarrGetParagraphs != null) 
		{
			m_objarrGetParagraphs.Dispose();
		}

		idrs_exception exception;
		exception = new idrs_exception();

		CPageParagraphsGroup_Destroy(m_classPointer, ref exception);
		if (exception.ErrorCode > 0)
		{
			throw new CIDRSException(exception);
		}
		// The pointer is cleared only once the native destroy succeeds. A thrown error leaves it
		// set and still owned.
		m_classPointer = IntPtr.Zero;
	}

	public void Dispose()
	{
		Destroy();
		// Skipped when Destroy throws, which leaves the finalizer registered.
		GC.SuppressFinalize(this);
	}

	internal IntPtr GetPointer()
	{
		return m_classPointer;
	}

	/// <summary>
	/// This marks the pointer as borrowed, so Destroy will not free it. Any previously owned group
	/// is not freed by this call.
	/// </summary>
	internal void SetPointer(IntPtr ptr)
	{
		m_classPointer = ptr;
		m_isClassPointerFromCreate = false;
	}
}
}
