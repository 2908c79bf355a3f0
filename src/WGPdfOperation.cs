/*
 * Signs PDF documents through the native library with four ApplySignature overloads: file to file,
 * a single document path with no separate output, stream to stream, and a single stream. Each
 * overload turns its managed arguments into native pointers and calls the matching exported
 * function. A positive error code written into the idrs_exception struct becomes a thrown
 * CIDRSException. String and stream helpers give valid pointers only inside their using blocks, so
 * every native call is made inside them, and the IDRS_ERROR the native function returns is passed
 * back to the caller unchanged.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPdfOperation : WrapperGlue
	{
		/// <summary>
		/// Native entry points. The numeric suffix selects the argument shape, and each one reports
		/// errors through the idrs_exception passed by reference as well as through its return
		/// value.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IDRS_ERROR CPdfOperation_ApplySignature(
			System.IntPtr strInputFilePath,
			System.IntPtr strOutputFilePath,
			System.IntPtr strPassword,
			System.IntPtr argDigitalSignature,
			System.IntPtr argPdfUpdateParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IDRS_ERROR CPdfOperation_ApplySignature2(
			System.IntPtr strDocumentFilePath,
			System.IntPtr strPassword,
			System.IntPtr argDigitalSignature,
			System.IntPtr argPdfUpdateParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IDRS_ERROR CPdfOperation_ApplySignature3(
			System.IntPtr argInputStream,
			System.IntPtr argOutputStream,
			System.IntPtr strPassword,
			System.IntPtr argDigitalSignature,
			System.IntPtr argPdfUpdateParams,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IDRS_ERROR CPdfOperation_ApplySignature4(
			System.IntPtr argDocumentStream,
			System.IntPtr strPassword,
			System.IntPtr argDigitalSignature,
			System.IntPtr argPdfUpdateParams,
			ref idrs_exception pargException);

		internal static IDRS_ERROR ApplySignature(
			System.String strInputFilePath,
			System.String strOutputFilePath,
			System.String strPassword,
			CDigitalSignature argDigitalSignature,
			CPdfUpdateParams argPdfUpdateParams)
		{
			// Called before the native call because this is a static method and no instance
			// constructor has run for it.
			SetDllImportResolver();
			// The native side fills this struct: an ErrorCode above zero throws, while zero or a
			// negative value lets the result through.
			var exception = new idrs_exception();

			// The three string wrappers are disposed in reverse order on leaving the block,
			// including when the exception below is thrown.
			using (var wgStrInputFilePath = new WGidrs_string(strInputFilePath))
			using (var wgStrOutputFilePath = new WGidrs_string(strOutputFilePath))
			using (var wgStrPassword = new WGidrs_string(strPassword))
			{
				// A null signature or update-params object is sent as IntPtr.Zero, while null
				// strings are handed to WGidrs_string as they are.
				IDRS_ERROR result = CPdfOperation_ApplySignature(wgStrInputFilePath.GetPointer(),
																wgStrOutputFilePath.GetPointer(),
																wgStrPassword.GetPointer(),
																argDigitalSignature == null ? System.IntPtr.Zero : argDigitalSignature.GetPointer(),
																argPdfUpdateParams == null ? System.IntPtr.Zero : argPdfUpdateParams.GetPointer(),
																ref exception);

				if (exception.ErrorCode > 0)
				{
					throw new CIDRSException(exception);
				}

				// Returned whatever its value, as long as ErrorCode was not positive.
				return result;
			}
		}

		/// <summary>
		/// Variant with one document path and no output path, so the native function gets four
		/// pointers instead of five.
		/// </summary>
		internal static IDRS_ERROR ApplySignature(
			System.String strDocumentFilePath,
			System.String strPassword,
			CDigitalSignature argDigitalSignature,
			CPdfUpdateParams argPdfUpdateParams)
		{
			SetDllImportResolver();
			var exception = new idrs_exception();

			using (var wgStrDocumentFilePath = new WGidrs_string(strDocumentFilePath))
			using (var wgStrPassword = new WGidrs_string(strPassword))
			{
				IDRS_ERROR result = CPdfOperation_ApplySignature2(wgStrDocumentFilePath.GetPointer(),
																wgStrPassword.GetPointer(),
																argDigitalSignature == null ? System.IntPtr.Zero : argDigitalSignature.GetPointer(),
																argPdfUpdateParams == null ? System.IntPtr.Zero : argPdfUpdateParams.GetPointer(),
																ref exception);

				if (exception.ErrorCode > 0)
				{
					throw new CIDRSException(exception);
				}

				return result;
			}
		}

		internal static IDRS_ERROR ApplySignature(
			System.IO.Stream argInputStream,
			System.IO.Stream argOutputStream,
			System.String strPassword,
			CDigitalSignature argDigitalSignature,
			CPdfUpdateParams argPdfUpdateParams)
		{
			SetDllImportResolver();

			// Each stream is wrapped so native code can reach it through a pointer, and both
			// helpers must outlive the native call below.
			using (var wgArgInputStream = new WGByteStreamHelper(argInputStream))
			using (var wgArgOutputStream = new WGByteStreamHelper(argOutputStream))
			{
				var exception = new idrs_exception();

				using (var wgStrPassword = new WGidrs_string(strPassword))
				{
					IDRS_ERROR result = CPdfOperation_ApplySignature3(wgArgInputStream.GetPointer(),
																	  wgArgOutputStream.GetPointer(),
																	  wgStrPassword.GetPointer(),
																	  argDigitalSignature == null ? System.IntPtr.Zero : argDigitalSignature.GetPointer(),
																	  argPdfUpdateParams == null ? System.IntPtr.Zero : argPdfUpdateParams.GetPointer(),
																	  ref exception);

					if (exception.ErrorCode > 0)
					{
						throw new CIDRSException(exception);
					}
					// Keeps both helpers reachable until the native call has returned, so the
					// runtime cannot collect them while native code may still use their pointers.
					// On the throw path this is skipped, and the using blocks still dispose them.
					GC.KeepAlive(wgArgInputStream);
					GC.KeepAlive(wgArgOutputStream);
					return result;
				}
			}
		}

		/// <summary>
		/// Single-stream variant: one document stream pointer replaces the input and output pair.
		/// </summary>
		internal static IDRS_ERROR ApplySignature(
			System.IO.Stream argDocumentStream,
			System.String strPassword,
			CDigitalSignature argDigitalSignature,
			CPdfUpdateParams argPdfUpdateParams)
		{
			SetDllImportResolver();

			using (var wgArgDocumentStream = new WGByteStreamHelper(argDocumentStream))
			{
				var exception = new idrs_exception();

				using (var wgStrPassword = new WGidrs_string(strPassword))
				{
					IDRS_ERROR result = CPdfOperation_ApplySignature4(wgArgDocumentStream.GetPointer(),
																	  wgStrPassword.GetPointer(),
																	  argDigitalSignature == null ? System.IntPtr.Zero : argDigitalSignature.GetPointer(),
																	  argPdfUpdateParams == null ? System.IntPtr.Zero : argPdfUpdateParams.GetPointer(),
																	  ref exception);

					if (exception.ErrorCode > 0)
					{
						throw new CIDRSException(exception);
					}
					// Keeps the helper reachable past the native call for the same reason as in
					// the two-stream overload.
					GC.KeepAlive(wgArgDocumentStream);
					return result;
				}
			}
		}
	}
}
