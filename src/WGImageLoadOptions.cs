/*
 * Wraps a native image-load-options object from idrsc16.dll, keeping its handle in m_classPointer
 * and a flag recording whether this wrapper created it. Create allocates the native object for an
 * image format, GetImageFormat reads the format back, and Destroy or Dispose free it only when
 * this wrapper created it. Native errors come back in an idrs_exception struct and are rethrown as
 * CIDRSException whenever ErrorCode is above zero.
 */
using System;
using System.Runtime.InteropServices;


namespace IDRSNET
{


	internal class WGImageLoadOptions : WrapperGlue, IDisposable
	{
		/// @cond INTERNAL
		[DllImport("idrsc16.dll", EntryPoint = "CImageLoadOptions_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageLoadOptions_Create(ImageFormat evImageFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLoadOptions_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageLoadOptions_Destroy(IntPtr argCImageLoadOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLoadOptions_GetImageFormat", CallingConvention = CallingConvention.Cdecl)]
		private static extern ImageFormat CImageLoadOptions_GetImageFormat (IntPtr argCImageLoadOptions, ref idrs_exception pargException);


		/// @endcond

		internal WGImageLoadOptions(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(ImageFormat evImageFormat)
		{
			idrs_exception lException = new idrs_exception();

			// Clearing the flag before the native call means that if creation reports an error and
			// throws, Destroy will not try to free the stored pointer.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageLoadOptions_Create(evImageFormat, ref lException);

			if (lException.ErrorCode > 0 )
			{
				throw new CIDRSException(lException);
			}

			// Ownership is claimed only after the native call succeeded.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Gets the Image Format
		/// </summary>
		/// <returns>The Image Format</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal ImageFormat GetImageFormat()
		{
			idrs_exception lException = new idrs_exception();

			ImageFormat lresult = CImageLoadOptions_GetImageFormat(m_classPointer, ref lException);
			
			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		internal WGImageLoadOptions()
		{
			SetDllImportResolver();
		}


		// only for classes that have been created with the create method
		internal void Destroy()
		{
			// Pointers adopted through the constructor or SetPointer default to not owned and
			// return here, as does a repeat call after a successful destroy zeroed the pointer.
			if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
				return;


			idrs_exception lException = new idrs_exception();

			CImageLoadOptions_Destroy(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			// Reached only when the native destroy reported no error; otherwise the exception
			// leaves pointer and flag unchanged.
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

		internal void SetPointer(IntPtr ptr)
		{
			// An adopted pointer is treated as not owned, so Destroy will not free it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}

}
