/*
 * Wraps a native JPEG save options object so its compression quality can be read and set from
 * managed code. Create allocates the native object and marks it as owned, the quality getter and
 * setter pass the stored pointer to native calls and turn a positive ErrorCode into
 * CIDRSException, and Destroy or Dispose release the native object only if the ownership flag is
 * set.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGImageSaveOptionsJpeg : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageSaveOptionsJpeg_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsJpeg_Destroy(IntPtr argCImageSaveOptionsJpeg, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg_GetCompressionQuality", CallingConvention = CallingConvention.Cdecl)]
		private static extern CompressionQuality CImageSaveOptionsJpeg_GetCompressionQuality(IntPtr argCImageSaveOptionsJpeg, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsJpeg_SetCompressionQuality", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsJpeg_SetCompressionQuality(IntPtr argCImageSaveOptionsJpeg, CompressionQuality evCompressionQuality, ref idrs_exception pargException);

		/// <summary>
		/// Adopts an existing native pointer; with isFromCreate left false, Destroy skips it, while
		/// true makes this wrapper responsible for freeing it.
		/// </summary>
		internal WGImageSaveOptionsJpeg(IntPtr ptr, bool isFromCreate = false) : base()
		{
			SetDllImportResolver();
			
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		
		internal IntPtr Create()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Ownership is cleared first because the returned pointer is assigned even when the
			// native call reports an error; a failed create then leaves Destroy skipping that
			// pointer instead of freeing it.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageSaveOptionsJpeg_Create(ref objidrs_exception);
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
			CompressionQuality resultValue = CImageSaveOptionsJpeg_GetCompressionQuality(m_classPointer, ref objidrs_exception);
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
			// The CompressionQuality value goes to native code as it is, with no managed range
			// check, so any rejection comes back only through ErrorCode.
			CImageSaveOptionsJpeg_SetCompressionQuality(m_classPointer, evCompressionQuality, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		/// <summary>
		/// Assigns no pointer itself; Create or SetPointer supplies the native object that the
		/// quality accessors act on.
		/// </summary>
		internal WGImageSaveOptionsJpeg() : base()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// If the native destroy reports an error, the throw comes before the pointer is
			// zeroed, so pointer and ownership flag stay set and a later Destroy tries again.
			if ((!m_isClassPointerFromCreate) || m_classPointer == IntPtr.Zero)
			{
				return;
			}
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			CImageSaveOptionsJpeg_Destroy(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			// Dispose only forwards to Destroy, so it frees nothing for adopted pointers and can
			// be called more than once.
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(IntPtr ptr)
		{
			// Replaces the pointer without destroying the old one and clears ownership, so this
			// wrapper will not free the pointer it adopts here.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
