/*
 * Wraps one native image save options object, created for a given ImageFormat, through a pointer
 * and an ownership flag kept in the base class. Create sets both, GetImageFormat reads through the
 * pointer, and Destroy or Dispose free the native object only when the ownership flag is set.
 * Pointers adopted through SetPointer, or through the constructor with isFromCreate left false,
 * are not freed here.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGImageSaveOptions : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptions_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageSaveOptions_Create(ImageFormat evImageFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptions_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptions_Destroy(IntPtr argCImageSaveOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptions_GetImageFormat", CallingConvention = CallingConvention.Cdecl)]
		private static extern ImageFormat CImageSaveOptions_GetImageFormat(IntPtr argCImageSaveOptions, ref idrs_exception pargException);

		internal WGImageSaveOptions(IntPtr ptr, bool isFromCreate = false) : base()
		{
			SetDllImportResolver();
			
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		
		internal IntPtr Create(ImageFormat evImageFormat)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The flag is cleared before the native call because the returned pointer is stored
			// even when creation fails; with the flag false, a later Destroy skips that pointer,
			// and the flag becomes true only after success.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageSaveOptions_Create(evImageFormat, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal ImageFormat GetImageFormat()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Whatever pointer is stored, owned or adopted, is passed through; the format comes
			// back as the ImageFormat enum directly.
			ImageFormat resultValue = CImageSaveOptions_GetImageFormat(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal WGImageSaveOptions() : base()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Skipping unowned or zero pointers, together with zeroing the pointer after a
			// successful destroy, makes a second Destroy or Dispose do nothing.
			if ((!m_isClassPointerFromCreate) || m_classPointer == IntPtr.Zero)
			{
				return;
			}
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			CImageSaveOptions_Destroy(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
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
			// The previous pointer is overwritten without a native destroy call, and ownership is
			// dropped so Destroy will not free the adopted one.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
