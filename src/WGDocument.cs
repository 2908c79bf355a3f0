/*
 * Wraps a native document handle from idrsc16.dll and pairs it with a managed page-collection
 * helper and a cached metadata wrapper. An instance either adopts an existing pointer, through the
 * constructor or SetPointer, or builds a native document with one of the two Create overloads.
 * Only the Create path marks the pointer as owned. Each native call reports failure through an
 * idrs_exception struct, and a positive ErrorCode is rethrown as CIDRSException. Destroy, reached
 * through Dispose, releases the page helper first and then frees the native document only when
 * this instance created it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGDocument : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Holds the document's page collection. GetPages reads it without a null check, so a
		/// Create overload must run before GetPages.
		/// </summary>
		private WGPageCollectionHelper m_objPageCollectionHelper;

		/// <summary>
		/// Filled by GetMetadata on first use and replaced by SetMetadata.
		/// </summary>
		internal CDocumentMetadata m_objMetadata;

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocument_Create(IntPtr argIDRS, int bBlocking, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocument_Create3(IntPtr argPageCollection, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocument_Destroy(IntPtr argCDocument, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocument_GetPages(IntPtr argCDocument, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocument_GetMetadata(IntPtr argCDocument, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocument_SetMetadata(IntPtr argCDocument, IntPtr argMetadata, ref idrs_exception pargException);

		/// <summary>
		/// Adopts an existing native pointer, and isFromCreate decides whether Destroy will free
		/// it.
		/// </summary>
		internal WGDocument(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(CIDRS argIDRS, bool bBlocking)
		{
			idrs_exception pargException = default(idrs_exception);
			// Cleared before the native call so that if the call throws, Destroy will not free a
			// pointer this instance does not own.
			m_isClassPointerFromCreate = false;
			// A null CIDRS is passed as IntPtr.Zero, and the bool is sent as 0 or 1.
			m_classPointer = CDocument_Create(argIDRS?.GetPointer() ?? IntPtr.Zero, (!bBlocking) ? 0 : 1, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			m_isClassPointerFromCreate = true;
			// Reuses pargException, whose ErrorCode was checked above, for the page query.
			IntPtr ptr = CDocument_GetPages(m_classPointer, ref pargException);
			CDefaultPageCollection cDefaultPageCollection = new CDefaultPageCollection(ptr, false);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			// A helper left from an earlier Create is disposed before the new one replaces it.
			if (m_objPageCollectionHelper != null)
			{
				m_objPageCollectionHelper.Dispose();
				m_objPageCollectionHelper = null;
			}
			m_objPageCollectionHelper = new WGPageCollectionHelper(cDefaultPageCollection);
			return m_classPointer;
		}

		internal IntPtr Create(IPageCollection argPageCollection)
		{
			// The caller's collection is wrapped first because the native document is built from
			// the helper's pointer, not from the collection itself.
			if (m_objPageCollectionHelper != null)
			{
				m_objPageCollectionHelper.Destroy();
				m_objPageCollectionHelper = null;
			}
			m_objPageCollectionHelper = new WGPageCollectionHelper(argPageCollection);
			idrs_exception pargException = default(idrs_exception);
			m_isClassPointerFromCreate = false;
			m_classPointer = CDocument_Create3(m_objPageCollectionHelper.GetPointer(), ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal IPageCollection GetPages()
		{
			return m_objPageCollectionHelper.GetInstance();
		}

		internal CDocumentMetadata GetMetadata()
		{
			// Only the first call reaches native code. Later calls return the cached wrapper,
			// including one installed by SetMetadata.
			if (m_objMetadata == null)
			{
				idrs_exception pargException = default(idrs_exception);
				IntPtr md = CDocument_GetMetadata(m_classPointer, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
				m_objMetadata = new CDocumentMetadata(md, true);
			}
			return m_objMetadata;
		}

		internal void SetMetadata(CDocumentMetadata argMetadata)
		{
			idrs_exception pargException = default(idrs_exception);
			// A null argument is passed as IntPtr.Zero. The cache is updated only after the native
			// call succeeds, so a failure leaves the previous value in place.
			CDocument_SetMetadata(m_classPointer, argMetadata?.GetPointer() ?? IntPtr.Zero, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			m_objMetadata = argMetadata;
		}

		internal WGDocument()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			if (m_objPageCollectionHelper != null)
			{
				m_objPageCollectionHelper.Dispose();
				m_objPageCollectionHelper = null;
			}
			// Frees the native document only when it was created here and is not already released.
			// Clearing the pointer afterwards makes a repeat Destroy skip this step.
			if (!(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero))
			{
				idrs_exception pargException = default(idrs_exception);
				CDocument_Destroy(m_classPointer, ref pargException);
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
			// An adopted pointer is never freed by Destroy.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
