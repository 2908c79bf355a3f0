/*
 * Bridges byte streams between managed code and idrsc16.dll in both directions. Create hands
 * native code six managed callbacks (read, write, seek and three open-state queries) to build a
 * native stream object, and the instance methods call into a native stream through m_classPointer.
 * Each forwarding method allocates a fresh idrs_exception, throws CIDRSException when its error
 * code is positive, and otherwise returns the native result, with each Int32 state query turned
 * into a boolean. Ownership follows the same rule as the other wrappers: only a pointer from a
 * successful Create is destroyed.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
	internal class WGByteStream : WrapperGlue, IDisposable {
		/// <summary>
		/// Native code uses these signatures to reach managed storage: read and write receive a raw
		/// memory pointer and a byte count and return a UInt32 count, and seek takes a signed
		/// offset relative to a SeekPosition and returns a UInt64.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate UInt32 PtrReadFn(IntPtr pvMem, UInt32 uiToRead);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate UInt32 PtrWriteFn(IntPtr pvMem, UInt32 uiToWrite);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate UInt64 PtrSeekFn(Int64 iOffset, SeekPosition evPos);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrIsOpenFn();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrIsWriteOpenFn();
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrIsReadOpenFn();
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IByteStream_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrReadFn ptrReadFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrWriteFn ptrWriteFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrSeekFn ptrSeekFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrIsOpenFn ptrIsOpenFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrIsWriteOpenFn ptrIsWriteOpenFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrIsReadOpenFn ptrIsReadOpenFn, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void IByteStream_Destroy(IntPtr argByteStream, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern UInt32 IByteStream_Read(IntPtr argIByteStream, IntPtr pvMem, UInt32 uiToRead, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern UInt32 IByteStream_Write(IntPtr argIByteStream, IntPtr pvMem, UInt32 uiToWrite, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern UInt64 IByteStream_Seek(IntPtr argIByteStream, Int64 iOffset, SeekPosition evPos, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IByteStream_IsOpen(IntPtr argIByteStream, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IByteStream_IsWriteOpen(IntPtr argIByteStream, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IByteStream_IsReadOpen(IntPtr argIByteStream, ref idrs_exception pargException);
		internal WGByteStream() {
			SetDllImportResolver();
		}
		/// <summary>
		/// When a pointer is adopted with the default isFromCreate of false, Destroy and Dispose
		/// leave the native stream alone.
		/// </summary>
		internal WGByteStream(IntPtr ptr, bool isFromCreate = false) {
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		/// <summary>
		/// The six delegates are passed in the order the native export lists them and are not kept
		/// here, so they must stay reachable elsewhere while the native stream is in use.
		/// </summary>
		internal void Create(PtrReadFn ptrReadFn, PtrWriteFn ptrWriteFn, PtrSeekFn ptrSeekFn, PtrIsOpenFn ptrIsOpenFn, PtrIsWriteOpenFn ptrIsWriteOpenFn, PtrIsReadOpenFn ptrIsReadOpenFn) {
			idrs_exception exn = new idrs_exception();
			// Ownership is set to false first so that an exception from IByteStream_Create leaves
			// the wrapper non-owning.
			m_isClassPointerFromCreate = false;
			m_classPointer = IByteStream_Create(ptrReadFn, ptrWriteFn, ptrSeekFn, ptrIsOpenFn, ptrIsWriteOpenFn, ptrIsReadOpenFn, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_isClassPointerFromCreate = true;
		}
		internal void Destroy() {
			if (!m_isClassPointerFromCreate) return;
			if (m_classPointer == IntPtr.Zero) return;
			idrs_exception exn = new idrs_exception();
			IByteStream_Destroy(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// The pointer is zeroed only after a successful destroy, which makes repeated Dispose
			// calls harmless.
			m_classPointer = IntPtr.Zero;
		}
		public void Dispose() {
			Destroy();
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// pvMem goes to native code as a raw address with uiToRead as its size, so the buffer must
		/// span that many bytes; the returned count is passed back unchanged, and a caller must
		/// compare it with uiToRead to detect a short read.
		/// </summary>
		internal UInt32 Read(IntPtr pvMem, UInt32 uiToRead) {
			idrs_exception exn = new idrs_exception();
			UInt32 retVal = IByteStream_Read(m_classPointer, pvMem, uiToRead, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			return retVal;
		}
		/// <summary>
		/// The same buffer rule holds for writing: pvMem must hold uiToWrite readable bytes, and
		/// the count written is returned as is.
		/// </summary>
		internal UInt32 Write(IntPtr pvMem, UInt32 uiToWrite) {
			idrs_exception exn = new idrs_exception();
			UInt32 retVal = IByteStream_Write(m_classPointer, pvMem, uiToWrite, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			return retVal;
		}
		/// <summary>
		/// The offset and origin are passed through untouched, and the UInt64 result is returned
		/// without conversion.
		/// </summary>
		internal UInt64 Seek(Int64 iOffset, SeekPosition evPos) {
			idrs_exception exn = new idrs_exception();
			UInt64 retVal = IByteStream_Seek(m_classPointer, iOffset, evPos, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			return retVal;
		}
		internal Boolean IsOpen() {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IByteStream_IsOpen(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// Any nonzero native result counts as open, so -1 gives true and only 0 gives false;
			// the two queries below follow the same mapping.
			if (retVal != 0) return true;
			return false;
		}
		internal Boolean IsWriteOpen() {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IByteStream_IsWriteOpen(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			if (retVal != 0) return true;
			return false;
		}
		internal Boolean IsReadOpen() {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IByteStream_IsReadOpen(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			if (retVal != 0) return true;
			return false;
		}
	}
}
