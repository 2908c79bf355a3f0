/*
 * Wraps a native polygon object through P/Invoke calls into idrsc16.dll, passing the stored native
 * pointer and an idrs_exception to each call and turning any error code above zero into a
 * CIDRSException. The Create overloads allocate a native polygon and mark it as owned. The pointer
 * constructor and SetPointer adopt an existing pointer without taking ownership. GetPoints caches
 * a managed point-array wrapper and returns the same instance while the native array pointer stays
 * the same. Destroy disposes that cached array and frees the polygon only when this object owns
 * it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDRSNET
{
	// interface class for CPolygon
	internal class WGPolygon : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Cached result of GetPoints, reused across calls and disposed by Destroy.
		/// </summary>
		internal CIDRSObjArray<CIDRSPoint> m_objarrGetPoints;

		// FnReference: ../CIDRS/ArrayInterface.c => ArrayInterface_Destroy
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_Create
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPolygon_Create(ref IDRS_RECT stBoundingRect, ref idrs_exception pargException);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_Create2
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPolygon_Create2(IntPtr xPoints, ref idrs_exception pargException);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_Destroy
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPolygon_Destroy(IntPtr argCPolygon, ref idrs_exception pargException);

		// FnReference: ../CIDRS/CObjPtr.c => IsNullObject
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(IntPtr argCObjPtr);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_GetBoundingBox
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IDRS_RECT CPolygon_GetBoundingBox(IntPtr argCPolygon, ref idrs_exception pargException);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_GetPoints
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPolygon_GetPoints(IntPtr argCPolygon, ref idrs_exception pargException);

		// FnReference: ../CPolygon/CPolygon.c => CPolygon_SetPoints
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPolygon_SetPoints(IntPtr argCPolygon, IntPtr xPoints, ref idrs_exception pargException);

		// Constructor for CPolygon
		internal WGPolygon(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			// When isFromCreate is false, the pointer is treated as borrowed and Destroy will not
			// free it.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(CIDRSRect stBoundingRect)
		{
			idrs_exception error = new idrs_exception();

			// Cleared before the native call so that if creation throws, the object does not count
			// as owning a pointer.
			m_isClassPointerFromCreate = false;
			IDRS_RECT tempBoundingRect = new IDRS_RECT(stBoundingRect);
			m_classPointer = CPolygon_Create(ref tempBoundingRect, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			m_isClassPointerFromCreate = true;
			// Copies back whatever the native call left in the by-ref rect, so the caller's
			// CIDRSRect matches the value the polygon was built from.
			stBoundingRect.Update(tempBoundingRect);
			return m_classPointer;
		}

		internal IntPtr Create(CIDRSObjArray<CIDRSPoint> xPoints)
		{
			idrs_exception error = new idrs_exception();

			m_isClassPointerFromCreate = false;
			// The polygon receives the native array pointer held by xPoints, not a managed copy.
			m_classPointer = CPolygon_Create2(xPoints.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CIDRSRect GetBoundingBox()
		{
			idrs_exception error = new idrs_exception();
			IDRS_RECT retVal = CPolygon_GetBoundingBox(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			return new CIDRSRect(retVal);
		}

		internal CIDRSObjArray<CIDRSPoint> GetPoints()
		{
			idrs_exception error = new idrs_exception();
			IntPtr retVal = CPolygon_GetPoints(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);

			//Create new object
			if (m_objarrGetPoints == null)
			{
				m_objarrGetPoints = new CIDRSObjArray<CIDRSPoint>(retVal, true);
			}
			//Reuse existing object
			else
			{
				//IntPtr's are different - new instance required
				if (m_objarrGetPoints.IsArrayPtrDifferent(retVal))
				{
					// A different native pointer means the cached wrapper no longer matches the
					// returned array, so a new wrapper around retVal replaces it in the cache.
					m_objarrGetPoints = new CIDRSObjArray<CIDRSPoint>(retVal, true);
				}
				//Reuse existing instance
				else
				{
					// The pointer matches the cached wrapper, so the cached instance is returned
					// and the handle from this call is passed to ArrayInterface_Destroy.
					ArrayInterface_Destroy(retVal, ref error);
					if (error.ErrorCode > 0)
						throw new CIDRSException(error);
				}
			}
			return m_objarrGetPoints;
		}

		internal void SetPoints(CIDRSObjArray<CIDRSPoint> xPoints)
		{
			idrs_exception error = new idrs_exception();
			CPolygon_SetPoints(m_classPointer, xPoints.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
		}

		// Constructor with no parameters
		// Does not alloc memory for CPolygon
		// Useful when CPolygon is instantiated from Unmanged code
		internal WGPolygon()
		{
			WrapperGlue.SetDllImportResolver();
		}

		// Destroy the current CPolygon object
		internal void Destroy()
		{
			// Borrowed pointers and objects already destroyed return early, so repeated Destroy or
			// Dispose calls do nothing.
			if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
				return;

			if (m_objarrGetPoints != null)
				m_objarrGetPoints.Dispose();

			idrs_exception error = new idrs_exception();
			CPolygon_Destroy(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// Zeroed only after a successful native destroy. If CPolygon_Destroy reports an error,
			// the throw leaves the pointer set.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			// Not reached if Destroy throws.
			GC.SuppressFinalize(this);
		}

		// Get the current CPolygon pointer
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}
		internal void SetPointer(IntPtr ptr)
		{
			m_classPointer = ptr;
			// The adopted pointer is never freed by this object, and any previously owned pointer
			// is overwritten without being destroyed.
			m_isClassPointerFromCreate = false;
		}
	}
}
