/*
 * Wraps a native JPEG 2000 save options object, giving managed code get and set access to its
 * compression quality. The stored pointer and ownership flag from the base class decide what each
 * call acts on: Create fills both, the accessors pass the pointer to native functions and throw
 * CIDRSException when ErrorCode is above zero, and Destroy or Dispose free only a pointer this
 * wrapper owns.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGImageSaveOptionsJpeg2000 : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg2000_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageSaveOptionsJpeg2000_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg2000_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsJpeg2000_Destroy(IntPtr argCImageSaveOptionsJpeg2000, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg2000_GetCompressionQuality", CallingConvention = CallingConvention.Cdecl)]
		private static extern CompressionQuality CImageSaveOptionsJpeg2000_GetCompressionQuality(IntPtr argCImageSaveOptionsJpeg2000, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg2000_SetCompressionQuality", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsJpeg2000_SetCompressionQuality(IntPtr argCImageSaveOptionsJpeg2000, CompressionQuality evCompressionQuality, ref idrs_exception pargException);

		/// <summary>
		/// With the default isFromCreate of false the adopted pointer is only borrowed, and Destroy
		/// returns without freeing it.
		/// </summary>
		internal WGImageSaveOptionsJpeg2000(IntPtr ptr, bool isFromCreate = false) : base()
		{
			SetDllImportResolver();
			
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		
		internal IntPtr Create()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Because the native result is stored before the error check, ownership is cleared
			// beforehand so a failed create never leaves an owned pointer behind; it is set to
			// true only once no error is reported.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageSaveOptionsJpeg2000_Create(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CompressionQuality GetCompressionQuality()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Reads through whatever pointer is stored, whether created here or adopted, and
			// returns the enum as native code gives it.
			CompressionQuality resultValue = CImageSaveOptionsJpeg2000_GetCompressionQuality(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal void SetCompressionQuality(CompressionQuality evCompressionQuality)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The value is not checked on the managed side; only an error reported in ErrorCode
			// causes a throw.
			CImageSaveOptionsJpeg2000_SetCompressionQuality(m_classPointer, evCompressionQuality, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		/// <summary>
		/// Leaves the pointer unset here; it gets one later from Create or SetPointer.
		/// </summary>
		internal WGImageSaveOptionsJpeg2000() : base()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// The early return covers both adopted pointers and an already destroyed wrapper,
			// since a successful destroy zeroes the pointer.
			if ((!m_isClassPointerFromCreate) || m_classPointer == IntPtr.Zero)
			{
				return;
			}
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			CImageSaveOptionsJpeg2000_Destroy(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				// On a reported error the throw skips the zeroing below, so the pointer stays set
				// and a later Destroy tries again.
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
			// Any previous pointer is replaced without a native destroy, and ownership is dropped
			// so Destroy leaves the new pointer alone.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
