/*
 * Binds a native image plugin object in idrsc16.dll to managed code, either by building one from
 * five managed callbacks through Create or by adopting an existing pointer through the second
 * constructor. Each operation passes m_classPointer and marshalled arguments to a native export,
 * then turns a positive error code in the filled idrs_exception into a CIDRSException. A Stream
 * argument is wrapped in a WGByteStreamHelper for a single call, and a null image or options
 * object reaches native code as IntPtr.Zero. Destroy and Dispose release only pointers obtained by
 * a successful Create, so adopted pointers remain owned elsewhere.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace IDRSNET {
	internal class WGBaseImagePlugin : WrapperGlue, IDisposable {
		/// <summary>
		/// These five callback signatures supply, in order, the five function pointer arguments of
		/// IBaseImagePlugin_Create, so native code can call back into managed code with raw object
		/// and stream pointers.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrSaveImageFn(IntPtr argImage, IntPtr argStream, IntPtr argSaveOptions);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrCanLoadFileFn(IntPtr argInputStream);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate UInt32 PtrGetPageCountFn(IntPtr argInputStream, IntPtr argLoadOptions);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate Int32 PtrLoadImageFn(IntPtr argImage, IntPtr argInputStream, UInt32 uiImageIndex, IntPtr argLoadOptions);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate IntPtr PtrGetCapabilitiesFn();
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IBaseImagePlugin_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrSaveImageFn ptrSaveImageFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrCanLoadFileFn ptrCanLoadFileFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrGetPageCountFn ptrGetPageCountFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrLoadImageFn ptrLoadImageFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrGetCapabilitiesFn ptrGetCapabilitiesFn, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void IBaseImagePlugin_Destroy(IntPtr argBaseImagePlugin, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IBaseImagePlugin_SaveImage(IntPtr argIBaseImagePlugin, IntPtr argImage, IntPtr argStream, IntPtr argSaveOptions, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IBaseImagePlugin_CanLoadFile(IntPtr argIBaseImagePlugin, IntPtr argInputStream, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern UInt32 IBaseImagePlugin_GetPageCount(IntPtr argIBaseImagePlugin, IntPtr argInputStream, IntPtr argLoadOptions, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern Int32 IBaseImagePlugin_LoadImage(IntPtr argIBaseImagePlugin, IntPtr argImage, IntPtr argInputStream, UInt32 uiImageIndex, IntPtr argLoadOptions, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr IBaseImagePlugin_GetCapabilities(IntPtr argIBaseImagePlugin, ref idrs_exception pargException);
		internal WGBaseImagePlugin() {
			SetDllImportResolver();
		}
		/// <summary>
		/// When an existing native pointer is adopted and isFromCreate keeps its default of false,
		/// Destroy never frees it, so the wrapper only borrows the object.
		/// </summary>
		internal WGBaseImagePlugin(IntPtr ptr, bool isFromCreate = false) {
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		/// <summary>
		/// Create keeps no reference to the delegates, so the caller must keep them reachable while
		/// native code may still call them; otherwise the runtime may collect them and leave native
		/// code with dangling function pointers.
		/// </summary>
		internal void Create(PtrSaveImageFn ptrSaveImageFn, PtrCanLoadFileFn ptrCanLoadFileFn, PtrGetPageCountFn ptrGetPageCountFn, PtrLoadImageFn ptrLoadImageFn, PtrGetCapabilitiesFn ptrGetCapabilitiesFn) {
			idrs_exception exn = new idrs_exception();
			// Ownership is cleared before the native call so that a failed Create leaves it off:
			// m_classPointer still receives whatever was returned, but Destroy then returns early
			// and never frees it.
			m_isClassPointerFromCreate = false;
			m_classPointer = IBaseImagePlugin_Create(ptrSaveImageFn, ptrCanLoadFileFn, ptrGetPageCountFn, ptrLoadImageFn, ptrGetCapabilitiesFn, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_isClassPointerFromCreate = true;
		}
		internal void Destroy() {
			// Together these guards let only an owned, still-live pointer reach native destroy,
			// and a second call after success sees IntPtr.Zero and does nothing.
			if (!m_isClassPointerFromCreate) return;
			if (m_classPointer == IntPtr.Zero) return;
			idrs_exception exn = new idrs_exception();
			IBaseImagePlugin_Destroy(m_classPointer, ref exn);
			// If native destroy reports an error, the throw comes before the pointer is cleared,
			// so the wrapper still holds it.
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			m_classPointer = IntPtr.Zero;
		}
		public void Dispose() {
			// If Destroy throws, SuppressFinalize is not reached.
			Destroy();
			GC.SuppressFinalize(this);
		}
		internal Boolean SaveImage(CImage argImage, Stream argStream, CImageSaveOptions argSaveOptions) {
			// The helper exposes the managed Stream to native code and is disposed by the using
			// block when the call ends, so its pointer is valid only during this call.
			using (WGByteStreamHelper _wgargStream = new WGByteStreamHelper(argStream)) {
				idrs_exception exn = new idrs_exception();
				Int32 retVal = IBaseImagePlugin_SaveImage(m_classPointer, (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), _wgargStream.GetPointer(), (argSaveOptions == null) ? IntPtr.Zero : argSaveOptions.GetPointer(), ref exn);
				if (exn.ErrorCode > 0) throw new CIDRSException(exn);
				// This keeps the helper reachable until the native call has returned, so it cannot
				// be collected while native code may still use its pointer.
				GC.KeepAlive(_wgargStream);
				// Any nonzero native result counts as success: 1 or -1 give true, and only 0 gives
				// false.
				return retVal == 0 ? false : true;
			}
		}
		internal Boolean CanLoadFile(Stream argInputStream) {
			using (WGByteStreamHelper _wgargInputStream = new WGByteStreamHelper(argInputStream)) {
				idrs_exception exn = new idrs_exception();
				Int32 retVal = IBaseImagePlugin_CanLoadFile(m_classPointer, _wgargInputStream.GetPointer(), ref exn);
				if (exn.ErrorCode > 0) throw new CIDRSException(exn);
				GC.KeepAlive(_wgargInputStream);
				return retVal == 0 ? false : true;
			}
		}
		internal UInt32 GetPageCount(Stream argInputStream, CImageLoadOptions argLoadOptions) {
			using (WGByteStreamHelper _wgargInputStream = new WGByteStreamHelper(argInputStream)) {
				idrs_exception exn = new idrs_exception();
				// The native page count comes back unchanged, with no check or adjustment on the
				// managed side.
				UInt32 retVal = IBaseImagePlugin_GetPageCount(m_classPointer, _wgargInputStream.GetPointer(), (argLoadOptions == null) ? IntPtr.Zero : argLoadOptions.GetPointer(), ref exn);
				if (exn.ErrorCode > 0) throw new CIDRSException(exn);
				GC.KeepAlive(_wgargInputStream);
				return retVal;
			}
		}
		internal Boolean LoadImage(CImage argImage, Stream argInputStream, UInt32 uiImageIndex, CImageLoadOptions argLoadOptions) {
			using (WGByteStreamHelper _wgargInputStream = new WGByteStreamHelper(argInputStream)) {
				idrs_exception exn = new idrs_exception();
				// uiImageIndex goes straight to native code, and nothing here checks it against
				// the count from GetPageCount.
				Int32 retVal = IBaseImagePlugin_LoadImage(m_classPointer, (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), _wgargInputStream.GetPointer(), uiImageIndex, (argLoadOptions == null) ? IntPtr.Zero : argLoadOptions.GetPointer(), ref exn);
				if (exn.ErrorCode > 0) throw new CIDRSException(exn);
				GC.KeepAlive(_wgargInputStream);
				return retVal == 0 ? false : true;
			}
		}
		internal CImagePluginCapabilities GetCapabilities() {
			idrs_exception exn = new idrs_exception();
			IntPtr retValPtr = IBaseImagePlugin_GetCapabilities(m_classPointer, ref exn);
			if (exn.ErrorCode > 0) throw new CIDRSException(exn);
			// The wrapper is built before the null test so it can be disposed through its own
			// Dispose; when IsNullObject returns 1 the caller gets null instead of a wrapper.
			CImagePluginCapabilities retVal = new CImagePluginCapabilities(retValPtr, true);
			if (IsNullObject(retValPtr) == 1) {
				retVal.Dispose();
				retVal = null;
			}
			return retVal;
		}
	}
}
