/*
 * Wraps a native PNG save options object, giving managed code get and set access to its
 * transparency mode and compression level. Create allocates the native object and marks it as
 * owned in the base class flag, and the four accessors pass the stored pointer to native calls and
 * throw CIDRSException when ErrorCode is above zero. Destroy and Dispose free the native object
 * only when that flag is set, then zero the pointer so later calls do nothing. Pointers taken
 * through SetPointer are used but never freed here.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGImageSaveOptionsPng : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageSaveOptionsPng_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPng_Destroy(IntPtr argCImageSaveOptionsPng, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_GetTransparencyMode", CallingConvention = CallingConvention.Cdecl)]
		private static extern PngTransparencyMode CImageSaveOptionsPng_GetTransparencyMode(IntPtr argCImageSaveOptionsPng, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_SetTransparencyMode", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPng_SetTransparencyMode(IntPtr argCImageSaveOptionsPng, PngTransparencyMode evPngTransparencyMode, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_GetCompressionLevel", CallingConvention = CallingConvention.Cdecl)]
		private static extern CompressionLevel CImageSaveOptionsPng_GetCompressionLevel(IntPtr argCImageSaveOptionsPng, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageSaveOptionsPng_SetCompressionLevel", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageSaveOptionsPng_SetCompressionLevel(IntPtr argCImageSaveOptionsPng, CompressionLevel evCompressionLevel, ref idrs_exception pargException);

		/// <summary>
		/// Adopts an existing native pointer; only passing true for isFromCreate lets Destroy free
		/// it, and the default of false leaves it borrowed.
		/// </summary>
		internal WGImageSaveOptionsPng(IntPtr ptr, bool isFromCreate = false) : base()
		{
			SetDllImportResolver();
			
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		
		internal IntPtr Create()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Because the native return value is stored before the error check, ownership is
			// cleared first; a failed create then leaves a pointer that Destroy skips, and
			// ownership becomes true only after success.
			m_isClassPointerFromCreate = false;
			m_classPointer = CImageSaveOptionsPng_Create(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal PngTransparencyMode GetTransparencyMode()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Reads the mode through the stored pointer, whether created here or adopted, and
			// returns the native enum unchanged.
			PngTransparencyMode resultValue = CImageSaveOptionsPng_GetTransparencyMode(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal void SetTransparencyMode(PngTransparencyMode evPngTransparencyMode)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// The mode is passed as it is, with no managed validation; only an error reported in
			// ErrorCode makes this throw.
			CImageSaveOptionsPng_SetTransparencyMode(m_classPointer, evPngTransparencyMode, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		internal CompressionLevel GetCompressionLevel()
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// Returns the PNG compression level enum as native code reports it for the stored
			// pointer.
			CompressionLevel resultValue = CImageSaveOptionsPng_GetCompressionLevel(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal void SetCompressionLevel(CompressionLevel evCompressionLevel)
		{
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			// No managed range check is made on the level; a value native code rejects surfaces
			// only as CIDRSException.
			CImageSaveOptionsPng_SetCompressionLevel(m_classPointer, evCompressionLevel, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		/// <summary>
		/// Assigns no pointer itself; Create or SetPointer provides the native object the accessors
		/// use.
		/// </summary>
		internal WGImageSaveOptionsPng() : base()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Unowned and already zeroed pointers return early, which keeps a second Destroy or
			// Dispose from calling the native destroy again.
			if ((!m_isClassPointerFromCreate) || m_classPointer == IntPtr.Zero)
			{
				return;
			}
		    idrs_exception objidrs_exception;
		    objidrs_exception = new idrs_exception();
			CImageSaveOptionsPng_Destroy(m_classPointer, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				// A reported error throws before the zeroing below, so pointer and ownership
				// remain set and a later Destroy retries the native call.
				throw(new CIDRSException(objidrs_exception));
			}
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			// Dispose only forwards to Destroy, so it frees nothing for an adopted pointer and is
			// harmless to repeat.
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(IntPtr ptr)
		{
			// Replaces the pointer without a native destroy of the old one and drops ownership, so
			// the adopted pointer is not freed by this wrapper.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
