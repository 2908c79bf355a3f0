/*
 * Wraps a native document-separation options object and exposes its maximum document size and its
 * separation callback. The pointer is either adopted, through the constructor or SetPointer, or
 * made by Create, and only a created pointer is freed by Destroy. A managed callback set through
 * SetDocumentSeparationCallback is wrapped in a helper held here, so it stays alive as long as
 * these options. Destroy disposes that helper before freeing the native object. Native failures
 * come back in an idrs_exception, and a positive ErrorCode is rethrown as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGDocumentSeparationOptions : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Owns the wrapper for the callback last passed to SetDocumentSeparationCallback. Only one
		/// is kept at a time.
		/// </summary>
		private WGDocumentSeparationCallbackHelper m_objDocumentSeparationCallbackHelper;

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentSeparationOptions_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentSeparationOptions_Destroy(IntPtr argCDocumentSeparationOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentSeparationOptions_SetMaxDocumentSize(IntPtr argCDocumentSeparationOptions, ulong uiMaxDocumentSize, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern ulong CDocumentSeparationOptions_GetMaxDocumentSize(IntPtr argCDocumentSeparationOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentSeparationOptions_SetDocumentSeparationCallback(IntPtr argCDocumentSeparationOptions, IntPtr argpDocumentSeparationCallback, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentSeparationOptions_GetDocumentSeparationCallback(IntPtr argCDocumentSeparationOptions, ref idrs_exception pargException);

		/// <summary>
		/// Adopts an existing native pointer, and isFromCreate decides whether Destroy frees it.
		/// </summary>
		internal WGDocumentSeparationOptions(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create()
		{
			idrs_exception pargException = default(idrs_exception);
			// Cleared before the native call so that a failed create leaves nothing for Destroy to
			// free.
			m_isClassPointerFromCreate = false;
			m_classPointer = CDocumentSeparationOptions_Create(ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal void SetMaxDocumentSize(ulong uiMaxDocumentSize)
		{
			idrs_exception pargException = default(idrs_exception);
			// The size is passed to native code unchanged, with no range check made here.
			CDocumentSeparationOptions_SetMaxDocumentSize(m_classPointer, uiMaxDocumentSize, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		internal ulong GetMaxDocumentSize()
		{
			idrs_exception pargException = default(idrs_exception);
			ulong result = CDocumentSeparationOptions_GetMaxDocumentSize(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			return result;
		}

		internal void SetDocumentSeparationCallback(IDocumentSeparationCallback argpDocumentSeparationCallback)
		{
			// The previous helper is destroyed before its replacement is built, so at most one is
			// held.
			if (m_objDocumentSeparationCallbackHelper != null)
			{
				m_objDocumentSeparationCallbackHelper.Destroy();
				m_objDocumentSeparationCallbackHelper = null;
			}
			m_objDocumentSeparationCallbackHelper = new WGDocumentSeparationCallbackHelper(argpDocumentSeparationCallback);
			idrs_exception pargException = default(idrs_exception);
			// Native code receives the helper's callback pointer, not the user object, so its
			// calls reach the user through the helper's SeparateDocument.
			CDocumentSeparationOptions_SetDocumentSeparationCallback(m_classPointer, m_objDocumentSeparationCallbackHelper.GetPointer(), ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		internal IDocumentSeparationCallback GetDocumentSeparationCallback()
		{
			idrs_exception pargException = default(idrs_exception);
			IntPtr ptr = CDocumentSeparationOptions_GetDocumentSeparationCallback(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			// Each call returns a new wrapper around the native pointer, built with isFromCreate
			// left false, rather than the object that was given to SetDocumentSeparationCallback.
			return new WGDocumentSeparationCallbackImplement(ptr);
		}

		/// <summary>
		/// Leaves the pointer unset for Create to supply.
		/// </summary>
		internal WGDocumentSeparationOptions()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			if (m_objDocumentSeparationCallbackHelper != null)
			{
				m_objDocumentSeparationCallbackHelper.Dispose();
				m_objDocumentSeparationCallbackHelper = null;
			}
			// Frees only a pointer this instance created and has not yet released. Zeroing it
			// afterwards stops a repeat free.
			if (!(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero))
			{
				idrs_exception pargException = default(idrs_exception);
				CDocumentSeparationOptions_Destroy(m_classPointer, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
				m_classPointer = IntPtr.Zero;
			}
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(IntPtr ptr)
		{
			// Marks the pointer as adopted, so Destroy will not free it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
