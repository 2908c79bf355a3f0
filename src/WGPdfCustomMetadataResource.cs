/*
 * Reads and writes the fields of one native PDF custom metadata resource in idrsc16.dll: namespace
 * prefix, namespace name, both at once through SetNamespace, description, and its
 * PdfCustomMetadataResourceType. Unlike the container, property and list wrappers, it imports no
 * create or destroy function, so it works on a pointer handed to its constructor or SetPointer,
 * and its Dispose frees nothing native. Each setter lends a temporary WGidrs_string for the call,
 * each getter copies the returned native string through one, and every call throws CIDRSException
 * when idrs_exception carries a positive ErrorCode.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPdfCustomMetadataResource : WrapperGlue, IDisposable
	{

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataResource_SetNamespacePrefix(IntPtr argCPdfCustomMetadataResource, IntPtr strPrefix, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataResource_GetNamespacePrefix(IntPtr argCPdfCustomMetadataResource, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataResource_SetNamespaceName(IntPtr argCPdfCustomMetadataResource, IntPtr strNamespaceName, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataResource_GetNamespaceName(IntPtr argCPdfCustomMetadataResource, ref idrs_exception pargException);

		/// <summary>
		/// Takes prefix and namespace name together, so both are updated by a single native call
		/// with one error check.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataResource_SetNamespace(IntPtr argCPdfCustomMetadataResource, IntPtr strPrefix, IntPtr strNamespaceName, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataResource_SetDescription(IntPtr argCPdfCustomMetadataResource, IntPtr strDescription, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataResource_GetDescription(IntPtr argCPdfCustomMetadataResource, ref idrs_exception pargException);

		/// <summary>
		/// The native return value is marshalled straight into the PdfCustomMetadataResourceType
		/// enum.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern PdfCustomMetadataResourceType CPdfCustomMetadataResource_GetPdfCustomMetadataType(IntPtr argCPdfCustomMetadataResource, ref idrs_exception pargException);

		/// <summary>
		/// Creates an instance of this class and optionally passes a pointer to an already existing 
		/// native object.
		/// </summary>
		/// <param name="ptr">Pointer</param>
		internal WGPdfCustomMetadataResource(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			// With no Destroy in this class, isFromCreate true does not make Dispose free the
			// native object.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal void SetNamespacePrefix(string strPrefix)
		{
			idrs_exception exception = new idrs_exception();

			// The prefix string is only valid for the duration of the native call and is disposed
			// before the error check.
			using (WGidrs_string strPrefix_native = new WGidrs_string(strPrefix))
			CPdfCustomMetadataResource_SetNamespacePrefix(m_classPointer, strPrefix_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal string GetNamespacePrefix()
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataResource_GetNamespacePrefix(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// Takes the returned pointer with isFromCreate:true and copies it into a managed
			// string through GetBuffer before the wrapper is disposed.
			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		internal void SetNamespaceName(string strNamespaceName)
		{
			idrs_exception exception = new idrs_exception();

			using (WGidrs_string strNamespaceName_native = new WGidrs_string(strNamespaceName))
			CPdfCustomMetadataResource_SetNamespaceName(m_classPointer, strNamespaceName_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal string GetNamespaceName()
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataResource_GetNamespaceName(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		internal void SetNamespace(string strPrefix, string strNamespaceName)
		{
			idrs_exception exception = new idrs_exception();

			// Two nested usings keep both native strings alive across the one call; if building
			// the namespace name wrapper throws, the prefix wrapper is still disposed.
			using (WGidrs_string strPrefix_native = new WGidrs_string(strPrefix))
			using (WGidrs_string strNamespaceName_native = new WGidrs_string(strNamespaceName))
			CPdfCustomMetadataResource_SetNamespace(m_classPointer, strPrefix_native.GetPointer(), strNamespaceName_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void SetDescription(string strDescription)
		{
			idrs_exception exception = new idrs_exception();

			using (WGidrs_string strDescription_native = new WGidrs_string(strDescription))
			CPdfCustomMetadataResource_SetDescription(m_classPointer, strDescription_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal string GetDescription()
		{
			idrs_exception exception = new idrs_exception();


			// As in the other getters, the pointer is only wrapped once no error is reported.
			IntPtr retval_native = CPdfCustomMetadataResource_GetDescription(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		internal PdfCustomMetadataResourceType GetPdfCustomMetadataType()
		{
			idrs_exception exception = new idrs_exception();


			// The enum value is returned only after the ErrorCode check passes; on error it is
			// discarded.
			PdfCustomMetadataResourceType returnValue = CPdfCustomMetadataResource_GetPdfCustomMetadataType(m_classPointer, ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			return returnValue;
		}

		/// <summary>
		/// Sets no pointer; every accessor then passes whatever m_classPointer holds to the native
		/// library.
		/// </summary>
		internal WGPdfCustomMetadataResource()
		{
			SetDllImportResolver();
		}

		public void Dispose()
		{
			// Only suppresses finalization; no native destroy is called, so disposing this wrapper
			// leaves the native resource untouched.
			System.GC.SuppressFinalize(this);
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
			// Replaces the pointer the accessors act on; nothing is freed.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}

	} // CPdfCustomMetadataResource

} // IDRSNET
