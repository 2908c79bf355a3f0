/*
 * Wraps one native PDF output-parameters object held in m_classPointer and exposes typed getters
 * and setters over it. Create allocates the native object and marks it as owned. The pointer
 * constructor and SetPointer attach to an existing object without ownership, and Destroy frees the
 * native object only when it is owned and its pointer is non-zero. Each accessor passes an
 * idrs_exception by reference and throws CIDRSException when its ErrorCode is positive. Sub-object
 * getters wrap the returned pointer and turn a native null object into null, boolean properties
 * cross the boundary as int, and a null sub-object passed to a setter becomes IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPdfOutputParams : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Native API of the output-parameters object: apart from Create and IsNullObject, each
		/// export takes the object pointer first and the exception struct last.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_Create(
			PdfVersion evPdfVersion,
			PageDisplay evPageDisplay,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_Destroy(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		/// <summary>
		/// Returns 1 for a pointer the native side treats as a null object; the sub-object getters
		/// call it after wrapping the returned pointer.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(
			System.IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern PdfVersion CPdfOutputParams_GetPdfVersion(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern PageDisplay CPdfOutputParams_GetPageDisplay(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_GetPdfCustomMetadata(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetPdfCustomMetadata(
			System.IntPtr argCPdfOutputParams,
			System.IntPtr argPdfCustomMetadata,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_GetEncryptionOptions(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetEncryptionOptions(
			System.IntPtr argCPdfOutputParams,
			System.IntPtr argEncryptionOptions,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_GetBookmarksOptions(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetBookmarksOptions(
			System.IntPtr argCPdfOutputParams,
			System.IntPtr argBookmarksOptions,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_GetPdfCompressionOptions(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetPdfCompressionOptions(
			System.IntPtr argCPdfOutputParams,
			System.IntPtr argPdfCompressionOptions,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfOutputParams_GetDocumentSeparationOptions(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetDocumentSeparationOptions(
			System.IntPtr argCPdfOutputParams,
			System.IntPtr argDocumentSeparationOptions,
			ref idrs_exception pargException);

		/// <summary>
		/// Boolean properties are exchanged as int, where zero means false and any other value
		/// means true.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CPdfOutputParams_GetUseOriginalRotation(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetUseOriginalRotation(
			System.IntPtr argCPdfOutputParams,
			int bUseOriginalRotation,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CPdfOutputParams_GetEmbedFonts(
			System.IntPtr argCPdfOutputParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfOutputParams_SetEmbedFonts(
			System.IntPtr argCPdfOutputParams,
			int bEmbedFonts,
			ref idrs_exception pargException);

		/// <summary>
		/// Attaches to an existing native object. With the default isFromCreate of false, Destroy
		/// and Dispose leave that object in place, so this wrapper never frees it.
		/// </summary>
		internal WGPdfOutputParams(System.IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/// <summary>
		/// Allocates a new native object from a PDF version and a page display mode and returns its
		/// pointer, which this wrapper then owns.
		/// </summary>
		internal System.IntPtr Create(
			PdfVersion evPdfVersion,
			PageDisplay evPageDisplay)
		{
			var exception = new idrs_exception();
			// The flag is cleared before the call and set only after the error check. If the
			// native call fails and throws, the object is not marked as owned and Destroy will not
			// try to free it.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPdfOutputParams_Create(evPdfVersion,
													 evPageDisplay,
													 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Needs m_classPointer set by Create, the pointer constructor or SetPointer; the pointer
		/// is passed to native code without a check.
		/// </summary>
		internal PdfVersion GetPdfVersion()
		{
			var exception = new idrs_exception();

			PdfVersion result = CPdfOutputParams_GetPdfVersion(m_classPointer,
															   ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			return result;
		}

		internal PageDisplay GetPageDisplay()
		{
			var exception = new idrs_exception();

			PageDisplay result = CPdfOutputParams_GetPageDisplay(m_classPointer,
																 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			return result;
		}

		/// <summary>
		/// Same steps as the other option getters: throw on error, wrap the returned pointer, then
		/// ask IsNullObject.
		/// </summary>
		internal CPdfCustomMetadata GetPdfCustomMetadata()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfOutputParams_GetPdfCustomMetadata(m_classPointer,
																			  ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			// The wrapper is built before the null check and disposed at once if the native object
			// is null, so the caller receives null instead of a wrapper.
			var result = new CPdfCustomMetadata(remotePtr, true);
			if (IsNullObject(remotePtr) == 1)
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		/// <summary>
		/// Sends the argument's current native pointer, with null sent as IntPtr.Zero.
		/// </summary>
		internal void SetPdfCustomMetadata(CPdfCustomMetadata argPdfCustomMetadata)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetPdfCustomMetadata(m_classPointer,
													argPdfCustomMetadata == null ? System.IntPtr.Zero : argPdfCustomMetadata.GetPointer(),
													ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Wraps the pointer and then checks it, as GetPdfCustomMetadata does, returning null when
		/// IsNullObject reports 1.
		/// </summary>
		internal CEncryptionOptions GetEncryptionOptions()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfOutputParams_GetEncryptionOptions(m_classPointer,
																			  ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			var result = new CEncryptionOptions(remotePtr, true);
			if (IsNullObject(remotePtr) == 1)
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		/// <summary>
		/// A null argument becomes IntPtr.Zero; otherwise the argument's pointer is passed without
		/// changing its ownership here.
		/// </summary>
		internal void SetEncryptionOptions(CEncryptionOptions argEncryptionOptions)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetEncryptionOptions(m_classPointer,
													argEncryptionOptions == null ? System.IntPtr.Zero : argEncryptionOptions.GetPointer(),
													ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Same wrap-then-check sequence, so a null native bookmarks object comes back as null.
		/// </summary>
		internal CBookmarksOptions GetBookmarksOptions()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfOutputParams_GetBookmarksOptions(m_classPointer,
																			 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			var result = new CBookmarksOptions(remotePtr, true);
			if (IsNullObject(remotePtr) == 1)
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		internal void SetBookmarksOptions(CBookmarksOptions argBookmarksOptions)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetBookmarksOptions(m_classPointer,
												   argBookmarksOptions == null ? System.IntPtr.Zero : argBookmarksOptions.GetPointer(),
												   ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Same wrap-then-check sequence; a null native compression object yields null.
		/// </summary>
		internal CPdfCompressionOptions GetPdfCompressionOptions()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfOutputParams_GetPdfCompressionOptions(m_classPointer,
																				  ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			var result = new CPdfCompressionOptions(remotePtr, true);
			if (IsNullObject(remotePtr) == 1)
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		internal void SetPdfCompressionOptions(CPdfCompressionOptions argPdfCompressionOptions)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetPdfCompressionOptions(m_classPointer,
														argPdfCompressionOptions == null ? System.IntPtr.Zero : argPdfCompressionOptions.GetPointer(),
														ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Same wrap-then-check sequence; a null native separation object yields null.
		/// </summary>
		internal CDocumentSeparationOptions GetDocumentSeparationOptions()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfOutputParams_GetDocumentSeparationOptions(m_classPointer,
																					  ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			var result = new CDocumentSeparationOptions(remotePtr, true);
			if (IsNullObject(remotePtr) == 1)
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		internal void SetDocumentSeparationOptions(CDocumentSeparationOptions argDocumentSeparationOptions)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetDocumentSeparationOptions(m_classPointer,
															argDocumentSeparationOptions == null ? System.IntPtr.Zero : argDocumentSeparationOptions.GetPointer(),
															ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// For example, a native value of 2 gives true and 0 gives false.
		/// </summary>
		internal bool GetUseOriginalRotation()
		{
			var exception = new idrs_exception();

			var result = CPdfOutputParams_GetUseOriginalRotation(m_classPointer,
																 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			if (result != 0)
				return true;

			return false;
		}

		/// <summary>
		/// true is sent as 1 and false as 0.
		/// </summary>
		internal void SetUseOriginalRotation(bool bUseOriginalRotation)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetUseOriginalRotation(m_classPointer,
													bUseOriginalRotation ? 1 : 0,
													ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Any non-zero native value maps to true.
		/// </summary>
		internal bool GetEmbedFonts()
		{
			var exception = new idrs_exception();

			var result = CPdfOutputParams_GetEmbedFonts(m_classPointer,
														ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			if (result != 0)
				return true;

			return false;
		}

		internal void SetEmbedFonts(bool bEmbedFonts)
		{
			var exception = new idrs_exception();

			CPdfOutputParams_SetEmbedFonts(m_classPointer,
											bEmbedFonts ? 1 : 0,
											ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Only runs the resolver setup; a pointer is attached later through Create or SetPointer.
		/// </summary>
		internal WGPdfOutputParams()
		{
			SetDllImportResolver();
		}

		/// <summary>
		/// Returns early when this wrapper does not own its object or its pointer is already
		/// IntPtr.Zero, which also makes a second call do nothing.
		/// </summary>
		internal void Destroy()
		{
			if (!m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero)
				return;

			var exception = new idrs_exception();

			CPdfOutputParams_Destroy(m_classPointer,
									 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			// Cleared only after a successful native destroy. If the destroy reports an error, the
			// throw leaves the pointer and the ownership flag as they were.
			m_classPointer = System.IntPtr.Zero;
		}

		/// <summary>
		/// Frees an owned native object, then tells the runtime not to run a finalizer for this
		/// instance. If Destroy throws, SuppressFinalize is not reached.
		/// </summary>
		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns the raw native pointer for use as an argument to other native calls; ownership
		/// does not move with it.
		/// </summary>
		internal System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Rebinds to another native object as a non-owner, so a later Destroy frees nothing. The
		/// pointer being replaced is not destroyed here.
		/// </summary>
		internal void SetPointer(System.IntPtr ptr)
		{
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
