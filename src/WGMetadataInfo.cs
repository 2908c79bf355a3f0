using System;
using System.Runtime.InteropServices;

//
//
// This file is auto-generated. Please don't modify this file.
//
//

namespace IDRSNET
{
	/// <summary>
	/// This class defines a set of metadata fields to store the metadata of IDRS image.
	/// <para>
	/// IDRS image supports a set of regular document metadata fields, such as title, author, etc.
	/// These metadata fields will be embedded in IDRS image when the image is saved as IDRS format.
	/// The manipulation of these fields is encapsulated in CMetadataInfo class.
	/// </para>
	/// </summary>
	internal class WGMetadataInfo : WrapperGlue, IDisposable
	{
		/// <summary>
		/// With no explicit EntryPoint, each import binds to the native export of the same name as
		/// the method, so renaming a method changes which export it calls.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_Create(ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_Destroy(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetTitle(IntPtr argCMetadataInfo, IntPtr strTitle, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetTitle(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetAuthor(IntPtr argCMetadataInfo, IntPtr strAuthor, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetAuthor(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetSubject(IntPtr argCMetadataInfo, IntPtr strSubject, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetSubject(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetKeywords(IntPtr argCMetadataInfo, IntPtr strKeywords, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetKeywords(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetCreator(IntPtr argCMetadataInfo, IntPtr strCreator, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetCreator(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetProducer(IntPtr argCMetadataInfo, IntPtr strProducer, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetProducer(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetCompany(IntPtr argCMetadataInfo, IntPtr strCompany, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetCompany(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetManager(IntPtr argCMetadataInfo, IntPtr strManager, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetManager(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetCategory(IntPtr argCMetadataInfo, IntPtr strCategory, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetCategory(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetComment(IntPtr argCMetadataInfo, IntPtr strComment, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetComment(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetDescription(IntPtr argCMetadataInfo, IntPtr strDescription, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetDescription(IntPtr argCMetadataInfo, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CMetadataInfo_SetCreationTime(IntPtr argCMetadataInfo, IntPtr strCreationTime, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CMetadataInfo_GetCreationTime(IntPtr argCMetadataInfo, ref idrs_exception pargException);

		/// <summary>
		/// Create a CMetadataInfo class instance.
		/// </summary>
		/// <param name="ptr">Pointer reference to the CMetadataInfo class instance.</param>
		/// <param name="isFromCreate">The ptr is created from CMetadataInfo_Create or not.</param>
		internal WGMetadataInfo(IntPtr ptr, bool isFromCreate = false)
		{
			// Runs before any native call this instance can make.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/// <summary>
		/// Create a CMetadataInfo class instance.
		/// </summary>
		/// <returns>Pointer reference to the CMetadataInfo class instance.</returns>
		internal IntPtr Create()
		{
			idrs_exception except = new idrs_exception();
			// Cleared first so a failed create leaves the wrapper not owning whatever pointer
			// comes back.
			m_isClassPointerFromCreate = false;
			m_classPointer = CMetadataInfo_Create(ref except);
			// Only positive error codes count as failures; zero or a negative code is treated as
			// success.
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// Ownership is claimed only after the native call reported no error.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Set the title of the document.
		/// </summary>
		internal void SetTitle(string strTitle)
		{
			idrs_exception except = new idrs_exception();
			// The managed string becomes a native buffer that lives only for this using block; the
			// native call must finish inside it, and the buffer is released even if the call
			// throws.
			using (var strTitle_helper = new WGidrs_string(strTitle))
			{
				// The helper's pointer must not be kept past this block.
				CMetadataInfo_SetTitle(m_classPointer, strTitle_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the title of the document.
		/// </summary>
		internal string GetTitle()
		{
			idrs_exception except = new idrs_exception();
			// The error is checked before the result is wrapped, so the return value of a failed
			// call never reaches WGidrs_string.
			var returnValue = CMetadataInfo_GetTitle(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The managed string is taken from the helper before the using block disposes it.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the author of the document.
		/// </summary>
		internal void SetAuthor(string strAuthor)
		{
			idrs_exception except = new idrs_exception();
			// As in SetTitle, the native copy of strAuthor is released when this block ends,
			// whether or not the call throws.
			using (var strAuthor_helper = new WGidrs_string(strAuthor))
			{
				CMetadataInfo_SetAuthor(m_classPointer, strAuthor_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the author of the document.
		/// </summary>
		internal string GetAuthor()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetAuthor(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// Read the buffer inside the block; the helper is disposed on return.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the subject of the document.
		/// </summary>
		internal void SetSubject(string strSubject)
		{
			idrs_exception except = new idrs_exception();
			// The native buffer for strSubject is valid only inside this block.
			using (var strSubject_helper = new WGidrs_string(strSubject))
			{
				CMetadataInfo_SetSubject(m_classPointer, strSubject_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the subject of the document.
		/// </summary>
		internal string GetSubject()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetSubject(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The result is wrapped only after the error check passed.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the keywords of the document.
		/// </summary>
		internal void SetKeywords(string strKeywords)
		{
			idrs_exception except = new idrs_exception();
			// strKeywords is passed as a single string; any splitting into separate keywords is
			// left to the native side.
			using (var strKeywords_helper = new WGidrs_string(strKeywords))
			{
				CMetadataInfo_SetKeywords(m_classPointer, strKeywords_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the keywords of the document.
		/// </summary>
		internal string GetKeywords()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetKeywords(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The string is read out before the helper is disposed.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the creator of the document.
		/// </summary>
		internal void SetCreator(string strCreator)
		{
			idrs_exception except = new idrs_exception();
			// The helper is disposed even when the native call throws.
			using (var strCreator_helper = new WGidrs_string(strCreator))
			{
				CMetadataInfo_SetCreator(m_classPointer, strCreator_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the creator of the document.
		/// </summary>
		internal string GetCreator()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetCreator(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// Wrapped with the second argument true, as in every getter here.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the producer of the document.
		/// </summary>
		internal void SetProducer(string strProducer)
		{
			idrs_exception except = new idrs_exception();
			// The native buffer for strProducer must outlive the call, so the call stays inside
			// this block.
			using (var strProducer_helper = new WGidrs_string(strProducer))
			{
				CMetadataInfo_SetProducer(m_classPointer, strProducer_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the producer of the document.
		/// </summary>
		internal string GetProducer()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetProducer(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The result is wrapped only once the error check has passed.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the company of the document.
		/// </summary>
		internal void SetCompany(string strCompany)
		{
			idrs_exception except = new idrs_exception();
			// The native copy of strCompany is released when this block ends.
			using (var strCompany_helper = new WGidrs_string(strCompany))
			{
				CMetadataInfo_SetCompany(m_classPointer, strCompany_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the company of the document.
		/// </summary>
		internal string GetCompany()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetCompany(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// GetBuffer runs before the helper is disposed.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the manager of the document.
		/// </summary>
		internal void SetManager(string strManager)
		{
			idrs_exception except = new idrs_exception();
			// The helper's pointer is used only within this block.
			using (var strManager_helper = new WGidrs_string(strManager))
			{
				CMetadataInfo_SetManager(m_classPointer, strManager_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the manager of the document.
		/// </summary>
		internal string GetManager()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetManager(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// A failed call throws above, so only the result of a successful call is wrapped here.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the category of the document.
		/// </summary>
		internal void SetCategory(string strCategory)
		{
			idrs_exception except = new idrs_exception();
			// The native buffer for strCategory is released on exit, including on exception.
			using (var strCategory_helper = new WGidrs_string(strCategory))
			{
				CMetadataInfo_SetCategory(m_classPointer, strCategory_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the category of the document.
		/// </summary>
		internal string GetCategory()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetCategory(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The string is taken out before disposal of the helper.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the comment of the document.
		/// </summary>
		internal void SetComment(string strComment)
		{
			idrs_exception except = new idrs_exception();
			// strComment is converted for the native call and released when this block ends.
			using (var strComment_helper = new WGidrs_string(strComment))
			{
				CMetadataInfo_SetComment(m_classPointer, strComment_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the comment of the document.
		/// </summary>
		internal string GetComment()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetComment(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The helper owns the returned buffer only for this block.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the description of the document.
		/// </summary>
		internal void SetDescription(string strDescription)
		{
			idrs_exception except = new idrs_exception();
			// The native buffer for strDescription lives only as long as this block.
			using (var strDescription_helper = new WGidrs_string(strDescription))
			{
				CMetadataInfo_SetDescription(m_classPointer, strDescription_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the description of the document.
		/// </summary>
		internal string GetDescription()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetDescription(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// Read the buffer before the using block ends.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Set the creation time of the document.
		/// </summary>
		internal void SetCreationTime(string strCreationTime)
		{
			idrs_exception except = new idrs_exception();
			// The creation time is passed as plain text; this wrapper does not check its format.
			using (var strCreationTime_helper = new WGidrs_string(strCreationTime))
			{
				CMetadataInfo_SetCreationTime(m_classPointer, strCreationTime_helper.GetPointer(), ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
			}
		}

		/// <summary>
		/// Get the creation time of the document.
		/// </summary>
		internal string GetCreationTime()
		{
			idrs_exception except = new idrs_exception();
			var returnValue = CMetadataInfo_GetCreationTime(m_classPointer, ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			// The text is returned as the native side supplied it, with no parsing into a date.
			using (var returnValue_helper = new WGidrs_string(returnValue, true))
			{
				return returnValue_helper.GetBuffer();
			}
		}

		/// <summary>
		/// Leaves the pointer untouched until Create or SetPointer assigns one.
		/// </summary>
		internal WGMetadataInfo() : base()
		{
			WrapperGlue.SetDllImportResolver();
		}

		/// <summary>
		/// Destroy the CMetadataInfo class instance.
		/// </summary>
		internal void Destroy()
		{
			// Only an owned, nonzero pointer is destroyed; borrowed pointers are left to their
			// owner, and a second call does nothing.
			if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
			{
				idrs_exception except = new idrs_exception();
				CMetadataInfo_Destroy(m_classPointer, ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
				// Zeroed only after the native destroy succeeded; on error the exception leaves
				// the pointer unchanged.
				m_classPointer = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Release the CMetadataInfo class instance.
		/// </summary>
		public void Dispose()
		{
			Destroy();
			// Skips finalization once the native object has been released explicitly.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Get the pointer of CMetadataInfo
		/// </summary>
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Set the pointer to CMetadataInfo
		/// </summary>
		internal void SetPointer(IntPtr ptr)
		{
			m_classPointer = ptr;
			// A pointer set this way is borrowed, so Destroy will not free it.
			m_isClassPointerFromCreate = false;
		}
	}
}
