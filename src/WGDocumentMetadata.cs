/*
 * Wraps a native document-metadata object held through a pointer in the base class, passing each
 * get and set call to the native library and turning a positive error code into a CIDRSException.
 * The three array getters cache their wrapper in a field and reuse it while the native side hands
 * back the same array. Ownership decides cleanup: Destroy frees the native object and the cached
 * arrays only when the pointer came from Create or was passed in as created. SetPointer adopts a
 * pointer without taking ownership.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGDocumentMetadata : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Cached wrapper from GetBookmarks, reused while the native array pointer stays the same,
		/// and disposed by Destroy when this instance owns its pointer.
		/// </summary>
		internal CIDRSObjArray<CPageBookmark> m_objarrGetBookmarks;

		internal CIDRSObjArray<CDigitalSignature> m_objarrGetDigitalSignatures;

		internal CIDRSObjArray<CAttachment> m_objarrGetAttachments;

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentMetadata_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentMetadata_Destroy(IntPtr argCDocumentMetadata, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentMetadata_GetMetadataInfo(IntPtr argCDocumentMetadata, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentMetadata_SetMetadataInfo(IntPtr argCDocumentMetadata, IntPtr argMetadataInfo, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentMetadata_GetBookmarks(IntPtr argCDocumentMetadata, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentMetadata_SetBookmarks(IntPtr argCDocumentMetadata, IntPtr xBookmarks, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentMetadata_GetDigitalSignatures(IntPtr argCDocumentMetadata, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentMetadata_SetDigitalSignatures(IntPtr argCDocumentMetadata, IntPtr xDigitalSignatures, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CDocumentMetadata_GetAttachments(IntPtr argCDocumentMetadata, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern void CDocumentMetadata_SetAttachments(IntPtr argCDocumentMetadata, IntPtr argAttachmentArray, ref idrs_exception pargException);

		/// <summary>
		/// Wraps an existing native pointer; isFromCreate makes this instance responsible for
		/// freeing it in Destroy.
		/// </summary>
		internal WGDocumentMetadata(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/// <summary>
		/// The ownership flag is cleared before the native call and set again only after the error
		/// check, so a failed create leaves Destroy with nothing to free.
		/// </summary>
		internal IntPtr Create()
		{
			idrs_exception pargException = default(idrs_exception);
			m_isClassPointerFromCreate = false;
			m_classPointer = CDocumentMetadata_Create(ref pargException);
			// Only a positive ErrorCode counts as failure; zero or a negative value is taken as
			// success, here and in every other native call.
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CMetadataInfo GetMetadataInfo()
		{
			idrs_exception pargException = default(idrs_exception);
			IntPtr ptr = CDocumentMetadata_GetMetadataInfo(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			// The wrapper is built before the null check, so a native null object is wrapped,
			// disposed at once, and reported to the caller as null.
			CMetadataInfo cMetadataInfo = new CMetadataInfo(ptr, true);
			if (IsNullObject(ptr) == 1)
			{
				cMetadataInfo.Dispose();
				return null;
			}
			return cMetadataInfo;
		}

		internal void SetMetadataInfo(CMetadataInfo argMetadataInfo)
		{
			idrs_exception pargException = default(idrs_exception);
			// A null argument is passed to the native side as IntPtr.Zero instead of failing here.
			CDocumentMetadata_SetMetadataInfo(m_classPointer, argMetadataInfo?.GetPointer() ?? IntPtr.Zero, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		/// <summary>
		/// The native call returns a new array handle on each call. If there is no cached wrapper,
		/// or the handle differs from the one the cache holds, a new owning wrapper replaces the
		/// cache. Otherwise the returned handle is released and the cached wrapper is returned, so
		/// repeated calls yield the same object.
		/// </summary>
		internal CIDRSObjArray<CPageBookmark> GetBookmarks()
		{
			idrs_exception pargException = default(idrs_exception);
			IntPtr ptr = CDocumentMetadata_GetBookmarks(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			if (m_objarrGetBookmarks == null)
			{
				m_objarrGetBookmarks = new CIDRSObjArray<CPageBookmark>(ptr, isFromCreate: true);
			}
			else if (m_objarrGetBookmarks.IsArrayPtrDifferent(ptr))
			{
				m_objarrGetBookmarks = new CIDRSObjArray<CPageBookmark>(ptr, isFromCreate: true);
			}
			else
			{
				// This branch runs only when the returned handle matches the cached one; the
				// handle is released and the existing wrapper is kept.
				ArrayInterface_Destroy(ptr, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
			}
			return m_objarrGetBookmarks;
		}

		internal void SetBookmarks(CIDRSObjArray<CPageBookmark> xBookmarks)
		{
			idrs_exception pargException = default(idrs_exception);
			// Unlike SetMetadataInfo, there is no null check, so a null array throws
			// NullReferenceException before the native call.
			CDocumentMetadata_SetBookmarks(m_classPointer, xBookmarks.GetPointer(), ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		/// <summary>
		/// Uses the same cache-or-replace steps as GetBookmarks, with m_objarrGetDigitalSignatures
		/// as the cache.
		/// </summary>
		internal CIDRSObjArray<CDigitalSignature> GetDigitalSignatures()
		{
			idrs_exception pargException = default(idrs_exception);
			IntPtr ptr = CDocumentMetadata_GetDigitalSignatures(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			if (m_objarrGetDigitalSignatures == null)
			{
				m_objarrGetDigitalSignatures = new CIDRSObjArray<CDigitalSignature>(ptr, isFromCreate: true);
			}
			else if (m_objarrGetDigitalSignatures.IsArrayPtrDifferent(ptr))
			{
				m_objarrGetDigitalSignatures = new CIDRSObjArray<CDigitalSignature>(ptr, isFromCreate: true);
			}
			else
			{
				ArrayInterface_Destroy(ptr, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
			}
			return m_objarrGetDigitalSignatures;
		}

		internal void SetDigitalSignatures(CIDRSObjArray<CDigitalSignature> xDigitalSignatures)
		{
			idrs_exception pargException = default(idrs_exception);
			// A null array throws NullReferenceException here, since GetPointer is called on it
			// directly.
			CDocumentMetadata_SetDigitalSignatures(m_classPointer, xDigitalSignatures.GetPointer(), ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		/// <summary>
		/// Uses the same cache-or-replace steps as GetBookmarks, with m_objarrGetAttachments as the
		/// cache.
		/// </summary>
		internal CIDRSObjArray<CAttachment> GetAttachments()
		{
			idrs_exception pargException = default(idrs_exception);
			IntPtr ptr = CDocumentMetadata_GetAttachments(m_classPointer, ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
			if (m_objarrGetAttachments == null)
			{
				m_objarrGetAttachments = new CIDRSObjArray<CAttachment>(ptr, isFromCreate: true);
			}
			else if (m_objarrGetAttachments.IsArrayPtrDifferent(ptr))
			{
				m_objarrGetAttachments = new CIDRSObjArray<CAttachment>(ptr, isFromCreate: true);
			}
			else
			{
				ArrayInterface_Destroy(ptr, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
			}
			return m_objarrGetAttachments;
		}

		internal void SetAttachments(CIDRSObjArray<CAttachment> argAttachmentArray)
		{
			idrs_exception pargException = default(idrs_exception);
			// A null array throws NullReferenceException here, since GetPointer is called on it
			// directly.
			CDocumentMetadata_SetAttachments(m_classPointer, argAttachmentArray.GetPointer(), ref pargException);
			if (pargException.ErrorCode > 0)
			{
				throw new CIDRSException(pargException);
			}
		}

		/// <summary>
		/// Builds an empty wrapper with no pointer; Create or SetPointer must run before any native
		/// call.
		/// </summary>
		internal WGDocumentMetadata()
		{
			SetDllImportResolver();
		}

		/// <summary>
		/// Does nothing unless this instance owns a non-zero pointer. The cached arrays are
		/// disposed before the native object is destroyed. If the native destroy fails, the
		/// exception is thrown before the pointer is zeroed. That failure happens after the arrays
		/// were disposed.
		/// </summary>
		internal void Destroy()
		{
			if (!(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero))
			{
				if (m_objarrGetBookmarks != null)
				{
					m_objarrGetBookmarks.Dispose();
				}
				if (m_objarrGetDigitalSignatures != null)
				{
					m_objarrGetDigitalSignatures.Dispose();
				}
				if (m_objarrGetAttachments != null)
				{
					m_objarrGetAttachments.Dispose();
				}
				idrs_exception pargException = default(idrs_exception);
				CDocumentMetadata_Destroy(m_classPointer, ref pargException);
				if (pargException.ErrorCode > 0)
				{
					throw new CIDRSException(pargException);
				}
				// Zeroing the pointer makes a second Destroy or Dispose call do nothing.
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

		/// <summary>
		/// An adopted pointer is never freed by this instance, because the ownership flag is
		/// cleared here.
		/// </summary>
		internal void SetPointer(IntPtr ptr)
		{
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
