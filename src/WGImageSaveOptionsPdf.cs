/*
 * Wraps a native PDF save options object, exposing whether saving appends to an existing file and
 * which JPEG compression quality factor is used. Create allocates the native object and marks it
 * as owned; the accessors pass the stored pointer to native calls, and each call throws
 * CIDRSException when ErrorCode is above zero. The append flag crosses the native boundary as an
 * Int32 and is converted to a Boolean in both directions. Destroy and Dispose free the native
 * object only when the wrapper owns it, then zero the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGImageSaveOptionsPdf : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageSaveOptionsPdf_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPdf_Destroy(IntPtr argCImageSaveOptionsPdf, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_GetAppendIfExists", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 CImageSaveOptionsPdf_GetAppendIfExists(IntPtr argCImageSaveOptionsPdf, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_SetAppendIfExists", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPdf_SetAppendIfExists(IntPtr argCImageSaveOptionsPdf, Int32 bAppendIfExists, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_GetJpegCompressionQualityFactor", CallingConvention = CallingConvention.Cdecl)]
		private static extern CompressionQuality CImageSaveOptionsPdf_GetJpegCompressionQualityFactor(IntPtr argCImageSaveOptionsPdf, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPdf_SetJpegCompressionQualityFactor", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPdf_SetJpegCompressionQualityFactor(IntPtr argCImageSaveOptionsPdf, CompressionQuality evJpegCompressionQualityFactor, ref idrs_exception pargException);

		/// <summary>
		/// Adopts an existing native pointer; ownership, and with it freeing by Destroy, follows
		/// isFromCreate, which defaults to false.
		/// </summary>
		internal WGImageSaveOptionsPdf(IntPtr ptr, bool isFromCreate = false) : base()
		{
			SetDllImportResolver();
			
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		
		internal IntPtr Create()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The pointer is assigned from the native call even when it reports an error, so
			// ownership is cleared first and set to true only after the error check passes; a
			// failed create is then skipped by Destroy.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageSaveOptionsPdf_Create(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal Boolean GetAppendIfExists()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The native side returns an Int32 rather than a Boolean, so the error is checked
			// first and only then is the value converted.
			Int32 result = CImageSaveOptionsPdf_GetAppendIfExists(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			// Any nonzero value counts as true, so a native result of 2 or -1 returns true and
			// only 0 returns false.
			if (result != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		internal void SetAppendIfExists(Boolean bAppendIfExists)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The Boolean is sent as exactly 1 for true and 0 for false.
			CImageSaveOptionsPdf_SetAppendIfExists(m_classPointer, bAppendIfExists ? 1 : 0, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		internal CompressionQuality GetJpegCompressionQualityFactor()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Returns the quality factor enum directly from native code through the stored
			// pointer, owned or adopted.
			CompressionQuality resultValue = CImageSaveOptionsPdf_GetJpegCompressionQualityFactor(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal void SetJpegCompressionQualityFactor(CompressionQuality evJpegCompressionQualityFactor)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The factor is passed without a managed range check; a rejected value shows up only
			// as an error in ErrorCode.
			CImageSaveOptionsPdf_SetJpegCompressionQualityFactor(m_classPointer, evJpegCompressionQualityFactor, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		/// <summary>
		/// Sets no pointer; Create or SetPointer has to supply one for the accessors to act on.
		/// </summary>
		internal WGImageSaveOptionsPdf() : base()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Adopted pointers and a pointer already zeroed by an earlier successful destroy both
			// return here, so repeated Destroy or Dispose calls do nothing.
			if ((!m_isClassPointerFromCreate) || m_classPointer == IntPtr.Zero)
			{
				return;
			}
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			CImageSaveOptionsPdf_Destroy(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				// On a reported error the throw comes before the zeroing, so the pointer and
				// ownership flag stay set and another Destroy tries again.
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
			// The previous pointer is overwritten without a native destroy, and ownership is
			// cleared so this wrapper will not free the adopted pointer.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
