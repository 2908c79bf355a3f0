/*
 * Drives one native PDF custom metadata container in idrsc16.dll: Create builds it from a name,
 * Add, RemoveAt and RemoveAll change its resource list, GetCount, GetAt and GetContainerName read
 * it, and Destroy or Dispose free it. Each wrapper method passes m_classPointer as the first
 * native argument and throws CIDRSException when the returned idrs_exception has a positive
 * ErrorCode; zero or negative codes count as success. m_isClassPointerFromCreate records ownership
 * and is set only by a successful Create or by the constructor argument, and Destroy frees the
 * native object only while it is true.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPdfCustomMetadataContainer : WrapperGlue, IDisposable
	{

		/// <summary>
		/// Except IsNullObject, each import reports failure only by filling the ref idrs_exception,
		/// so the caller has to check ErrorCode after every call.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataContainer_Create(IntPtr strContainerName, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataContainer_Destroy(IntPtr argCPdfCustomMetadataContainer, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataContainer_Add(IntPtr argCPdfCustomMetadataContainer, IntPtr pPdfCustomMetadataResource, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataContainer_Add2(IntPtr argCPdfCustomMetadataContainer, IntPtr[] xPdfCustomMetadataResource, uint uiResourceCount, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CPdfCustomMetadataContainer_GetCount(IntPtr argCPdfCustomMetadataContainer, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataContainer_GetAt(IntPtr argCPdfCustomMetadataContainer, uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataContainer_RemoveAt(IntPtr argCPdfCustomMetadataContainer, uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataContainer_RemoveAll(IntPtr argCPdfCustomMetadataContainer, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataContainer_GetContainerName(IntPtr argCPdfCustomMetadataContainer, ref idrs_exception pargException);

		/// <summary>
		/// Creates an instance of this class and optionally passes a pointer to an already existing 
		/// native object.
		/// </summary>
		/// <param name="ptr">Pointer</param>
		internal WGPdfCustomMetadataContainer(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			// With isFromCreate false the instance merely borrows ptr, and Destroy will leave that
			// native object alive.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(string strContainerName)
		{
			// Cleared before the native call so a failed create, which throws below, leaves the
			// instance not owning whatever pointer came back; a pointer held before Create is
			// overwritten without being destroyed.
			m_isClassPointerFromCreate = false;
			idrs_exception exception = new idrs_exception();


			// The using covers only the next statement, so the native name string stays alive
			// through the create call and is disposed before the error check.
			using (WGidrs_string strContainerName_native = new WGidrs_string(strContainerName))
			m_classPointer = CPdfCustomMetadataContainer_Create(strContainerName_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal void Add(CPdfCustomMetadataResource pPdfCustomMetadataResource)
		{
			idrs_exception exception = new idrs_exception();


			// A null resource is passed as IntPtr.Zero, and the native call decides how to treat
			// it.
			CPdfCustomMetadataContainer_Add(m_classPointer, (pPdfCustomMetadataResource == null) ? IntPtr.Zero : pPdfCustomMetadataResource.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void Add(CPdfCustomMetadataResource[] xPdfCustomMetadataResource)
		{
			idrs_exception exception = new idrs_exception();

			// Copies each resource's pointer into a plain array sent with an explicit count, so
			// three resources give three pointers and a count of 3; a null array or null element
			// throws NullReferenceException before any native call.
			IntPtr[] xPdfCustomMetadataResource_native = new IntPtr[xPdfCustomMetadataResource.Length];
			for (int i = 0; i < xPdfCustomMetadataResource.Length; i++)
				xPdfCustomMetadataResource_native[i] = xPdfCustomMetadataResource[i].GetPointer();

			CPdfCustomMetadataContainer_Add2(m_classPointer, xPdfCustomMetadataResource_native, (uint)xPdfCustomMetadataResource.Length, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal uint GetCount()
		{
			idrs_exception exception = new idrs_exception();


			uint returnValue = CPdfCustomMetadataContainer_GetCount(m_classPointer, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			return returnValue;
		}

		internal CPdfCustomMetadataResource GetAt(uint uiIndex)
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataContainer_GetAt(m_classPointer, uiIndex, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// The owning wrapper is built before the null test; when IsNullObject returns 1 it is
			// disposed and null is returned, so callers see null rather than a wrapper around a
			// null native object.
			CPdfCustomMetadataResource retval = new CPdfCustomMetadataResource(retval_native, true);
			if (IsNullObject(retval_native) == 1){
				retval.Dispose();
				return null;
			}
			return retval;
		}

		internal void RemoveAt(uint uiIndex)
		{
			idrs_exception exception = new idrs_exception();


			CPdfCustomMetadataContainer_RemoveAt(m_classPointer, uiIndex, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void RemoveAll()
		{
			idrs_exception exception = new idrs_exception();


			CPdfCustomMetadataContainer_RemoveAll(m_classPointer, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal string GetContainerName()
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataContainer_GetContainerName(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// Wraps the returned native string with isFromCreate:true, copies it to a managed
			// string with GetBuffer, and disposes the wrapper as the using ends.
			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		internal WGPdfCustomMetadataContainer()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Borrowed, never-set or already destroyed pointers are skipped, so repeated Destroy
			// or Dispose calls do nothing.
			if(!m_isClassPointerFromCreate 
			   || m_classPointer == IntPtr.Zero)
				return; 
			idrs_exception exception = new idrs_exception();
			CPdfCustomMetadataContainer_Destroy(m_classPointer, ref exception);
			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// Zeroed only after a successful destroy; if the native call throws, the pointer and
			// ownership flag are kept.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			// If Destroy throws, SuppressFinalize is not reached.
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
			// Any previous pointer is dropped without Destroy, even one this instance owned.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}

	} // CPdfCustomMetadataContainer

} // IDRSNET
