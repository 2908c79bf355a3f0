/*
 * Owns or borrows one native PDF custom metadata property, a name and value pair, in idrsc16.dll.
 * Create makes the native object from both strings, the setters and getters pass each string
 * through a temporary WGidrs_string, and Destroy or Dispose free the object only when
 * m_isClassPointerFromCreate is true. Every call passes m_classPointer first and turns a positive
 * ErrorCode in idrs_exception into CIDRSException, and all methods act on whatever pointer Create,
 * SetPointer or a constructor stored.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPdfCustomMetadataProperty : WrapperGlue, IDisposable
	{

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataProperty_Create(IntPtr strPropertyName, IntPtr strPropertyValue, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataProperty_Destroy(IntPtr argCPdfCustomMetadataProperty, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataProperty_SetPropertyName(IntPtr argCPdfCustomMetadataProperty, IntPtr strPropertyName, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfCustomMetadataProperty_SetPropertyValue(IntPtr argCPdfCustomMetadataProperty, IntPtr strPropertyValue, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataProperty_GetPropertyName(IntPtr argCPdfCustomMetadataProperty, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPdfCustomMetadataProperty_GetPropertyValue(IntPtr argCPdfCustomMetadataProperty, ref idrs_exception pargException);

		/// <summary>
		/// Creates an instance of this class and optionally passes a pointer to an already existing 
		/// native object.
		/// </summary>
		/// <param name="ptr">Pointer</param>
		internal WGPdfCustomMetadataProperty(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			// True makes this instance responsible for freeing ptr in Destroy; false leaves the
			// native object to its owner.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(string strPropertyName, string strPropertyValue)
		{
			// Ownership is dropped first so that if the native create fails and throws, this
			// instance never destroys the pointer it returned.
			m_isClassPointerFromCreate = false;
			idrs_exception exception = new idrs_exception();


			// Both using statements cover the single create call, so the name and value strings
			// remain valid during it; they are disposed value first, then name.
			using (WGidrs_string strPropertyName_native = new WGidrs_string(strPropertyName))
			using (WGidrs_string strPropertyValue_native = new WGidrs_string(strPropertyValue))
			m_classPointer = CPdfCustomMetadataProperty_Create(strPropertyName_native.GetPointer(), strPropertyValue_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal void SetPropertyName(string strPropertyName)
		{
			idrs_exception exception = new idrs_exception();

			// The native string lives only for the setter call and is disposed before ErrorCode is
			// checked.
			using (WGidrs_string strPropertyName_native = new WGidrs_string(strPropertyName))
			CPdfCustomMetadataProperty_SetPropertyName(m_classPointer, strPropertyName_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal void SetPropertyValue(string strPropertyValue)
		{
			idrs_exception exception = new idrs_exception();

			using (WGidrs_string strPropertyValue_native = new WGidrs_string(strPropertyValue))
			CPdfCustomMetadataProperty_SetPropertyValue(m_classPointer, strPropertyValue_native.GetPointer(), ref exception);


			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}
		}

		internal string GetPropertyName()
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataProperty_GetPropertyName(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// The returned pointer is wrapped with isFromCreate:true and turned into a managed
			// string by GetBuffer before the wrapper is disposed.
			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		internal string GetPropertyValue()
		{
			idrs_exception exception = new idrs_exception();


			IntPtr retval_native = CPdfCustomMetadataProperty_GetPropertyValue(m_classPointer, ref exception);

			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			using (WGidrs_string retval = new WGidrs_string(retval_native, isFromCreate:true))
			return retval.GetBuffer();
		}

		/// <summary>
		/// Sets no pointer; Create or SetPointer provides one for the native calls.
		/// </summary>
		internal WGPdfCustomMetadataProperty()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Only an owned, non-zero pointer is destroyed, so a second Destroy returns early.
			if(!m_isClassPointerFromCreate 
			   || m_classPointer == IntPtr.Zero)
				return; 
			idrs_exception exception = new idrs_exception();
			CPdfCustomMetadataProperty_Destroy(m_classPointer, ref exception);
			if (exception.ErrorCode > 0)
			{
			throw new CIDRSException(exception);
			}

			// Reached only when the native destroy reported no error; otherwise the pointer stays
			// set.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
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
			// The earlier pointer is replaced without being destroyed, even if this instance owned
			// it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}

	} // CPdfCustomMetadataProperty

} // IDRSNET
