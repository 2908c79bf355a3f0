using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wraps a native CHtmlOutputParams pointer. Only pointers from Create, or marked with
	/// isFromCreate, are destroyed by this wrapper.
	/// </summary>
	internal class WGHtmlOutputParams : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll",
			EntryPoint = "CHtmlOutputParams_Create",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CHtmlOutputParams_Create(
			PageLayout evPageLayout,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CHtmlOutputParams_Destroy",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CHtmlOutputParams_Destroy(
			IntPtr argCHtmlOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "IsNullObject",
			CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(
			IntPtr argCObjPtr);

		[DllImport("idrsc16.dll",
			EntryPoint = "CHtmlOutputParams_GetPageLayout",
			CallingConvention = CallingConvention.Cdecl)]
		static extern PageLayout CHtmlOutputParams_GetPageLayout(
			IntPtr argCHtmlOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CHtmlOutputParams_GetJpegCompressionOptions",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CHtmlOutputParams_GetJpegCompressionOptions(
			IntPtr argCHtmlOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CHtmlOutputParams_SetJpegCompressionOptions",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CHtmlOutputParams_SetJpegCompressionOptions(
			IntPtr argCHtmlOutputParams,
			IntPtr argJpegCompressionOptions,
			ref idrs_exception pargException);

		/** @brief Constructor that wraps native pointer
		 * @details This is used when we already have native pointer and want to wrap it.  */
		internal WGHtmlOutputParams(IntPtr ptr, bool isFromCreate = false)
		{
			// The import resolver is registered before any native call through this instance.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/** @brief This is the constructor for the HTML page output options class.
		 @param evPageLayout A Page layout constant to determine how to partition output. */
		internal IntPtr Create(PageLayout evPageLayout)
		{

			idrs_exception ltException = new idrs_exception();
			// Ownership is cleared first, so a failed Create does not mark the pointer for
			// Destroy.
			m_isClassPointerFromCreate = false;
			// The PageLayout value is passed to the native constructor as it is.
			m_classPointer = CHtmlOutputParams_Create(evPageLayout, ref ltException);

			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// Ownership is set only once the native create reported no error.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/** @brief Gets the page layout constant that determines how to partition output.
		 @return Returns A page layout constant. */
		internal PageLayout GetPageLayout()
		{

			idrs_exception ltException = new idrs_exception();
			PageLayout lnReturnValue = CHtmlOutputParams_GetPageLayout(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			return lnReturnValue;
		}

		/** @brief This function returns the current jpeg compression options.
		 @return The CJpegCompressionOptions object containing current jpeg compression options. */
		internal CJpegCompressionOptions GetJpegCompressionOptions()
		{

			idrs_exception ltException = new idrs_exception();
			IntPtr lnResultValue = CHtmlOutputParams_GetJpegCompressionOptions(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// The wrapper is made before the null check, so it has to be disposed on the null path
			// below.
			CJpegCompressionOptions lnReturnValue = new CJpegCompressionOptions(lnResultValue, true);
			// A native null object is returned to the caller as a C# null, not as a wrapper around
			// it.
			if (IsNullObject(lnResultValue) == 1)
			{
				lnReturnValue.Dispose();
				return null;
			}
			return lnReturnValue;
		}

		/** @brief Sets the jpeg compression options object. If not set the defaults are used for html conversion.
		 @param argJpegCompressionOptions Pointer to options object. */
		internal void SetJpegCompressionOptions(CJpegCompressionOptions argJpegCompressionOptions)
		{

			idrs_exception ltException = new idrs_exception();
			// A null argument is passed as IntPtr.Zero.
			CHtmlOutputParams_SetJpegCompressionOptions(m_classPointer,
				(argJpegCompressionOptions == null ? IntPtr.Zero : argJpegCompressionOptions.GetPointer()), ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
		}

		/** @brief Constructor (shouldn't be called directly)
		 * @details This constructor shouldn't be called directly (Create should be used instead) */
		internal WGHtmlOutputParams()
		{
			WrapperGlue.SetDllImportResolver();
		}

		/** @brief Destroy object
		 * @details Destroys object through native library
		 * @exception CIDRSException Exception might be thrown upon API failure. */
		internal void Destroy()
		{
			// Borrowed or already cleared pointers are skipped, so repeated Destroy or Dispose
			// calls do nothing.
			if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
			{
				return;
			}

			idrs_exception ltException = new idrs_exception();
			CHtmlOutputParams_Destroy(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// The pointer is kept if the native destroy reported an error and the exception above
			// was thrown.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		/** @brief Returns native pointer */
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/** @brief Sets pointer
		 * @details In some cases we want to reuse existing object rather than creating new one. */
		internal void SetPointer(IntPtr ptr)
		{
			// The old pointer is dropped without being destroyed, and the new one is treated as
			// borrowed.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
