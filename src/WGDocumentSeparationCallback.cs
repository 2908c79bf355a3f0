/*
 * Wraps a native document separation callback object that takes two UInt64 document sizes, one
 * without and one with the current page, plus a UInt32 page count, and returns a yes-or-no answer.
 * Create builds the object from a managed PtrSeparateDocumentFn and owns it, while the pointer
 * constructor only borrows one. SeparateDocument forwards the three values and, after checking the
 * idrs_exception for a positive error code, maps a nonzero answer to true.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
	internal class WGDocumentSeparationCallback : WrapperGlue, IDisposable {
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrSeparateDocumentFn(UInt64 uiDocumentSizeWithoutCurrentPage, UInt64 uiDocumentSizeWithCurrentPage, UInt32 uiPageCount);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IDocumentSeparationCallback_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrSeparateDocumentFn ptrSeparateDocumentFn, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void IDocumentSeparationCallback_Destroy(IntPtr argDocumentSeparationCallback, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IDocumentSeparationCallback_SeparateDocument(IntPtr argIDocumentSeparationCallback, UInt64 uiDocumentSizeWithoutCurrentPage, UInt64 uiDocumentSizeWithCurrentPage, UInt32 uiPageCount, ref idrs_exception pargException);
		internal WGDocumentSeparationCallback() {
			SetDllImportResolver();
		}
		internal WGDocumentSeparationCallback(IntPtr ptr, bool isFromCreate = false) {
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		/// <summary>
		/// The delegate is not stored, so the caller must keep it reachable for every native call
		/// made through the created object.
		/// </summary>
		internal void Create(PtrSeparateDocumentFn ptrSeparateDocumentFn) {
			idrs_exception exn = new idrs_exception();
			// Ownership stays false until IDocumentSeparationCallback_Create succeeds, so Destroy
			// skips the pointer from a failed call.
			m_isClassPointerFromCreate = false;
			m_classPointer = IDocumentSeparationCallback_Create(ptrSeparateDocumentFn, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_isClassPointerFromCreate = true;
		}
		internal void Destroy() {
			// Borrowed and already destroyed pointers are skipped, so each created object gets at
			// most one native destroy through this wrapper.
			if (!m_isClassPointerFromCreate) return;
			if (m_classPointer == IntPtr.Zero) return;
			idrs_exception exn = new idrs_exception();
			IDocumentSeparationCallback_Destroy(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_classPointer = IntPtr.Zero;
		}
		public void Dispose() {
			Destroy();
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The sizes and page count are passed on exactly as given, with no check or conversion
		/// here; for example, 1000, 1500 and 3 reach native code unchanged.
		/// </summary>
		internal Boolean SeparateDocument(UInt64 uiDocumentSizeWithoutCurrentPage, UInt64 uiDocumentSizeWithCurrentPage, UInt32 uiPageCount) {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IDocumentSeparationCallback_SeparateDocument(m_classPointer, uiDocumentSizeWithoutCurrentPage, uiDocumentSizeWithCurrentPage, uiPageCount, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// A nonzero answer maps to true, so 2 gives true and 0 gives false.
			if (retVal != 0) return true;
			return false;
		}
	}
}
