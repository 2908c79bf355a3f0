/*
 * Wraps a native PDF update-parameters object and exposes its signature-font flag and signature
 * compression options. Only a pointer obtained through one of the two Create overloads counts as
 * owned and is freed by Destroy; pointers attached through the constructor or SetPointer are left
 * alone. Each native call reports errors through an idrs_exception, which becomes a CIDRSException
 * when its ErrorCode is positive. The compression getter returns null for a native null object,
 * and null arguments are sent as IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPdfUpdateParams : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfUpdateParams_Create(
			ref idrs_exception pargException);

		/// <summary>
		/// Second constructor export: takes the font flag as int and a compression options pointer
		/// that may be IntPtr.Zero.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfUpdateParams_Create2(
			int bEmbedSignatureFonts,
			System.IntPtr argPdfSignatureCompressionOptions,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfUpdateParams_Destroy(
			System.IntPtr argCPdfUpdateParams,
			ref idrs_exception pargException);

		/// <summary>
		/// Returns 1 for a pointer the native side treats as a null object.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(
			System.IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CPdfUpdateParams_GetEmbedSignatureFonts(
			System.IntPtr argCPdfUpdateParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfUpdateParams_SetEmbedSignatureFonts(
			System.IntPtr argCPdfUpdateParams,
			int bEmbedSignatureFonts,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPdfUpdateParams_GetSignatureCompressionOptions(
			System.IntPtr argCPdfUpdateParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPdfUpdateParams_SetSignatureCompressionOptions(
			System.IntPtr argCPdfUpdateParams,
			System.IntPtr argPdfSignatureCompressionOptions,
			ref idrs_exception pargException);

		/// <summary>
		/// Attaches to an existing native object. Unless isFromCreate is true, Destroy will not
		/// free it.
		/// </summary>
		internal WGPdfUpdateParams(System.IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/// <summary>
		/// Default construction. As in the other overload, ownership is claimed only after the
		/// error check passes, so a failed create leaves the flag false.
		/// </summary>
		internal System.IntPtr Create()
		{
			var exception = new idrs_exception();
			m_isClassPointerFromCreate = false;
			m_classPointer = CPdfUpdateParams_Create(ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// bEmbedSignatureFonts is sent as 1 or 0, and a null compression options argument as
		/// IntPtr.Zero.
		/// </summary>
		internal System.IntPtr Create(bool bEmbedSignatureFonts, CPdfCompressionOptions argPdfSignatureCompressionOptions)
		{
			var exception = new idrs_exception();
			m_isClassPointerFromCreate = false;
			m_classPointer = CPdfUpdateParams_Create2(bEmbedSignatureFonts ? 1 : 0,
													  argPdfSignatureCompressionOptions == null ? System.IntPtr.Zero : argPdfSignatureCompressionOptions.GetPointer(),
													  ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Any non-zero native value maps to true; for example, 1 gives true and 0 gives false.
		/// </summary>
		internal bool GetEmbedSignatureFonts()
		{
			var exception = new idrs_exception();

			var result = CPdfUpdateParams_GetEmbedSignatureFonts(m_classPointer,
																 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}

			if (result != 0)
				return true;

			return false;
		}

		internal void SetEmbedSignatureFonts(bool bEmbedSignatureFonts)
		{
			var exception = new idrs_exception();

			CPdfUpdateParams_SetEmbedSignatureFonts(m_classPointer,
													bEmbedSignatureFonts ? 1 : 0,
													ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Wraps the returned pointer, then disposes the wrapper and returns null when IsNullObject
		/// reports 1.
		/// </summary>
		internal CPdfCompressionOptions GetSignatureCompressionOptions()
		{
			var exception = new idrs_exception();

			System.IntPtr remotePtr = CPdfUpdateParams_GetSignatureCompressionOptions(m_classPointer,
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

		/// <summary>
		/// A null argument is passed as IntPtr.Zero.
		/// </summary>
		internal void SetSignatureCompressionOptions(CPdfCompressionOptions argPdfSignatureCompressionOptions)
		{
			var exception = new idrs_exception();

			CPdfUpdateParams_SetSignatureCompressionOptions(m_classPointer,
															argPdfSignatureCompressionOptions == null ? System.IntPtr.Zero : argPdfSignatureCompressionOptions.GetPointer(),
															ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
		}

		/// <summary>
		/// Only runs the resolver setup; a pointer comes later from Create or SetPointer.
		/// </summary>
		internal WGPdfUpdateParams()
		{
			SetDllImportResolver();
		}

		/// <summary>
		/// Does nothing unless this wrapper owns a non-zero pointer. The pointer is zeroed only
		/// after a successful native destroy, so a repeated call does nothing.
		/// </summary>
		internal void Destroy()
		{
			if (!m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero)
				return;

			var exception = new idrs_exception();

			CPdfUpdateParams_Destroy(m_classPointer,
									 ref exception);

			if (exception.ErrorCode > 0)
			{
				throw new CIDRSException(exception);
			}
			m_classPointer = System.IntPtr.Zero;
		}

		/// <summary>
		/// Destroy runs first, so an error from it propagates and SuppressFinalize is skipped.
		/// </summary>
		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Attaches without ownership, so Destroy will not free this pointer or the one it
		/// replaces.
		/// </summary>
		internal void SetPointer(System.IntPtr ptr)
		{
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
