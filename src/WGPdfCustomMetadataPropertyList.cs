/*
 * Wraps one native PDF custom metadata property list in idrsc16.dll. Create makes the native list
 * with no arguments, AddProperty appends one property, AddPropertyList passes a whole other list,
 * GetCount, GetAt, RemoveAt and RemoveAll read or shrink it, and Destroy or Dispose free it when
 * this instance owns it. Ownership lives in m_isClassPointerFromCreate, which a successful Create
 * or the constructor argument sets and SetPointer clears. Each method hands m_classPointer to the
 * native call and raises CIDRSException when the idrs_exception ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPdfCustomMetadataPropertyList : WrapperGlue, IDisposable
	{

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataPropertyList_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataPropertyList_Destroy(IntPtr argCPdfCustomMetadataPropertyList, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataPropertyList_AddProperty(IntPtr argCPdfCustomMetadataPropertyList, IntPtr objPdfCustomMetadataProperty, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataPropertyList_AddPropertyList(IntPtr argCPdfCustomMetadataPropertyList, IntPtr objPdfCustomMetadataPropertyList, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CPdfCustomMetadataPropertyList_GetCount(IntPtr argCPdfCustomMetadataPropertyList, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataPropertyList_GetAt(IntPtr argCPdfCustomMetadataPropertyList, uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataPropertyList_RemoveAt(IntPtr argCPdfCustomMetadataPropertyList, uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataPropertyList_RemoveAll(IntPtr argCPdfCustomMetadataPropertyList, ref idrs_exception pargException);

		/// <summary>
		/// Creates an instance of this class and optionally passes a pointer to an already existing 
		/// native object.
		/// </summary>
		/// <param name="ptr">Pointer</param>
		internal WGPdfCustomMetadataPropertyList(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create()
		{
			// Cleared before the call so a create that throws below leaves the instance not owning
			// the returned pointer.
			m_isClassPointerFromCreate = false;
			idrs_exception exception = new idrs_exception();


			// Replaces any earlier pointer without destroying it.
			m_classPointer = CPdfCustomMetadataPropertyList_Create(ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal void AddProperty(CPdfCustomMetadataProperty objPdfCustomMetadataProperty)
		{
			idrs_exception exception = new idrs_exception();


			// A null property becomes IntPtr.Zero; only the property's native pointer crosses to
			// the library.
			CPdfCustomMetadataPropertyList_AddProperty(m_classPointer, (objPdfCustomMetadataProperty == null) ? IntPtr.Zero : objPdfCustomMetadataProperty.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void AddPropertyList(CPdfCustomMetadataPropertyList objPdfCustomMetadataPropertyList)
		{
			idrs_exception exception = new idrs_exception();


			// Only the other list's native pointer is passed, and a null list becomes IntPtr.Zero;
			// the managed wrapper passed in is not modified by this method.
			CPdfCustomMetadataPropertyList_AddPropertyList(m_classPointer, (objPdfCustomMetadataPropertyList == null) ? IntPtr.Zero : objPdfCustomMetadataPropertyList.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal uint GetCount()
		{
			idrs_exception exception = new idrs_exception();


			// The count comes straight from the native call and is returned only after the
			// ErrorCode check passes.
			uint returnValue = CPdfCustomMetadataPropertyList_GetCount(m_classPointer, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			return returnValue;
		}

		internal CPdfCustomMetadataProperty GetAt(uint uiIndex)
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataPropertyList_GetAt(m_classPointer, uiIndex, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// A CPdfCustomMetadataProperty wrapper marked as owner is built first; if IsNullObject
			// returns 1 that wrapper is disposed and the method returns null, so a null native
			// entry never reaches the caller as an object.
			CPdfCustomMetadataProperty retval = new CPdfCustomMetadataProperty(retval_native, true);
			if (IsNullObject(retval_native) == 1){
				retval.Dispose();
				return null;
			}
			return retval;
		}

		internal void RemoveAt(uint uiIndex)
		{
			idrs_exception exception = new idrs_exception();


			// Index errors surface only through the native ErrorCode, not through a managed range
			// check.
			CPdfCustomMetadataPropertyList_RemoveAt(m_classPointer, uiIndex, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void RemoveAll()
		{
			idrs_exception exception = new idrs_exception();


			CPdfCustomMetadataPropertyList_RemoveAll(m_classPointer, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Leaves the pointer unset until Create or SetPointer stores one.
		/// </summary>
		internal WGPdfCustomMetadataPropertyList()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Skips borrowed and zero pointers, which also makes a repeated Destroy a no-op.
			if(!m_isClassPointerFromCreate 
			   || m_classPointer == IntPtr.Zero)
				return; 
			idrs_exception exception = new idrs_exception();
			CPdfCustomMetadataPropertyList_Destroy(m_classPointer, ref exception);
			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// Cleared only after success; a throwing destroy keeps the pointer and ownership flag.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			// SuppressFinalize runs only if Destroy returned without throwing.
			Destroy();
			GC.SuppressFinalize(this);
		}
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Sets the internal class pointer, does NOT allow ownership of the object.
		/// </summary>
		/// <param name="ptr"></param>
		internal void SetPointer (IntPtr ptr)
		{
			// Dropping ownership here means Destroy will ignore this pointer.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}

	} // CPdfCustomMetadataPropertyList

} // IDRSNET
