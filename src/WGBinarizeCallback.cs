/*
 * Wraps a native binarize callback object whose one query takes a pixel's red, green and blue
 * bytes and returns a yes-or-no answer. Create builds the native object from a managed
 * PtrRemovePixelFn and takes ownership, while the pointer constructor adopts one made elsewhere.
 * RemovePixel forwards to whichever object m_classPointer holds and raises CIDRSException on a
 * positive error code.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
	internal class WGBinarizeCallback : WrapperGlue, IDisposable {
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrRemovePixelFn(Byte ucRed, Byte ucGreen, Byte ucBlue);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IBinarizeCallback_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrRemovePixelFn ptrRemovePixelFn, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void IBinarizeCallback_Destroy(IntPtr argBinarizeCallback, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IBinarizeCallback_RemovePixel(IntPtr argIBinarizeCallback, Byte ucRed, Byte ucGreen, Byte ucBlue, ref idrs_exception pargException);
		internal WGBinarizeCallback() {
			SetDllImportResolver();
		}
		internal WGBinarizeCallback(IntPtr ptr, bool isFromCreate = false) {
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		/// <summary>
		/// The delegate is not stored here, so the caller must keep it reachable for as long as
		/// native code may invoke it.
		/// </summary>
		internal void Create(PtrRemovePixelFn ptrRemovePixelFn) {
			idrs_exception exn = new idrs_exception();
			// Ownership stays off until the native call succeeds, so a Create that throws leaves
			// nothing for Destroy to free.
			m_isClassPointerFromCreate = false;
			m_classPointer = IBinarizeCallback_Create(ptrRemovePixelFn, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_isClassPointerFromCreate = true;
		}
		internal void Destroy() {
			// Only owned, live pointers are freed, and repeated calls after a successful destroy
			// return early.
			if (!m_isClassPointerFromCreate) return;
			if (m_classPointer == IntPtr.Zero) return;
			idrs_exception exn = new idrs_exception();
			IBinarizeCallback_Destroy(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_classPointer = IntPtr.Zero;
		}
		public void Dispose() {
			Destroy();
			GC.SuppressFinalize(this);
		}
		internal Boolean RemovePixel(Byte ucRed, Byte ucGreen, Byte ucBlue) {
			idrs_exception exn = new idrs_exception();
			Int32 retVal = IBinarizeCallback_RemovePixel(m_classPointer, ucRed, ucGreen, ucBlue, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// A nonzero result maps to true, so 255 gives true and 0 gives false.
			if (retVal != 0) return true;
			return false;
		}
	}
}
