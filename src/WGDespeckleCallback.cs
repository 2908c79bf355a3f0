/*
 * Wraps a native despeckle callback object that takes a blob's height, width and pixel count and
 * returns a yes-or-no answer. Create builds the object from a managed PtrRemoveBlobTestFn and
 * takes ownership, while the pointer constructor borrows an existing one. RemoveBlobTest forwards
 * the three UInt32 values unchanged and turns a positive error code into a CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
	internal class WGDespeckleCallback : WrapperGlue, IDisposable {
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrRemoveBlobTestFn(UInt32 uiBlobHeight, UInt32 uiBlobWidth, UInt32 uiBlobPixelsCount);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IDespeckleCallback_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrRemoveBlobTestFn ptrRemoveBlobTestFn, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void IDespeckleCallback_Destroy(IntPtr argDespeckleCallback, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IDespeckleCallback_RemoveBlobTest(IntPtr argIDespeckleCallback, UInt32 uiBlobHeight, UInt32 uiBlobWidth, UInt32 uiBlobPixelsCount, ref idrs_exception pargException);
		internal WGDespeckleCallback() {
			SetDllImportResolver();
		}
		internal WGDespeckleCallback(IntPtr ptr, bool isFromCreate = false) {
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		/// <summary>
		/// The delegate is not held by this wrapper, so the caller must keep it reachable while
		/// native code can still call it.
		/// </summary>
		internal void Create(PtrRemoveBlobTestFn ptrRemoveBlobTestFn) {
			idrs_exception exn = new idrs_exception();
			// Ownership is granted only after the native call returns without error, so an object
			// from a failed Create is never destroyed.
			m_isClassPointerFromCreate = false;
			m_classPointer = IDespeckleCallback_Create(ptrRemoveBlobTestFn, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_isClassPointerFromCreate = true;
		}
		internal void Destroy() {
			// Borrowed pointers are skipped here, so a pointer adopted through the second
			// constructor is never freed by this wrapper.
			if (!m_isClassPointerFromCreate) return;
			if (m_classPointer == IntPtr.Zero) return;
			idrs_exception exn = new idrs_exception();
			IDespeckleCallback_Destroy(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// The pointer is cleared after a successful destroy, so a second Destroy or Dispose
			// returns early.
			m_classPointer = IntPtr.Zero;
		}
		public void Dispose() {
			Destroy();
			GC.SuppressFinalize(this);
		}
		internal Boolean RemoveBlobTest(UInt32 uiBlobHeight, UInt32 uiBlobWidth, UInt32 uiBlobPixelsCount) {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IDespeckleCallback_RemoveBlobTest(m_classPointer, uiBlobHeight, uiBlobWidth, uiBlobPixelsCount, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// Any nonzero result, such as 1, means true, and 0 means false.
			if (retVal != 0) return true;
			return false;
		}
	}
}
