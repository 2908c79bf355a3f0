using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wraps a native CFormTextField pointer. The wrapper frees that pointer only when it came from
	/// Create or the constructor was given isFromCreate true; any other pointer is borrowed and
	/// left alone.
	/// </summary>
	internal class WGFormTextField : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_Create",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CFormTextField_Create(
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_Destroy",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_Destroy(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "IsNullObject",
			CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(
			IntPtr argCObjPtr);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetValue",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CFormTextField_GetValue(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetDefaultValue",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CFormTextField_GetDefaultValue(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetMultiline",
			CallingConvention = CallingConvention.Cdecl)]
		static extern int CFormTextField_GetMultiline(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetMaxLength",
			CallingConvention = CallingConvention.Cdecl)]
		static extern uint CFormTextField_GetMaxLength(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetBoundingBox",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IDRS_RECT CFormTextField_GetBoundingBox(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_GetAlternateName",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CFormTextField_GetAlternateName(
			IntPtr argCFormTextField,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetValue",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetValue(
			IntPtr argCFormTextField,
			IntPtr argValue,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetDefaultValue",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetDefaultValue(
			IntPtr argCFormTextField,
			IntPtr argValue,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetMultiline",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetMultiline(
			IntPtr argCFormTextField,
			int bValue,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetMaxLength",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetMaxLength(
			IntPtr argCFormTextField,
			uint argMaxLength,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetBoundingBox",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetBoundingBox(
			IntPtr argCFormTextField,
			ref IDRS_RECT stBoundingBox,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CFormTextField_SetAlternateName",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CFormTextField_SetAlternateName(
			IntPtr argCFormTextField,
			IntPtr strAlternateName,
			ref idrs_exception pargException);

		/** @brief Constructor that wraps native pointer
		 * @details This is used when we already have native pointer and want to wrap it.  */
		internal WGFormTextField(IntPtr ptr, bool isFromCreate = false)
		{
			// The import resolver is registered before any native entry point of this class can be
			// called through this instance.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			// Ownership follows the caller's flag, so Destroy frees this pointer only when
			// isFromCreate is true.
			m_isClassPointerFromCreate = isFromCreate;
		}

		/** @brief Create object
		 * @details Creates object through native library */
		internal IntPtr Create()
		{

			idrs_exception ltException = new idrs_exception();
			// Ownership is cleared before the native call, so a failed Create never leaves the
			// object marked as owning a pointer.
			m_isClassPointerFromCreate = false;
			m_classPointer = CFormTextField_Create(ref ltException);

			// Only a positive error code counts as failure; zero or negative codes are treated as
			// success here and in every call below.
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// Ownership is set only after the native call reported no error, so Destroy frees only
			// a pointer this call created.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/** @brief This function returns the field’s current value.
		 @return Returns the current value of the field.
		 Note: The getValue method can only be called for specific valid fieldtypes. */
		internal string GetValue()
		{

			idrs_exception ltException = new idrs_exception();
			IntPtr lnReturnValue = CFormTextField_GetValue(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			// The native string is wrapped with its second argument true and disposed when this
			// block exits; the text is read from it before then.
			using (WGidrs_string lsReturnValue = new WGidrs_string(lnReturnValue, true))
			{
				return lsReturnValue.GetBuffer();
			}
		}

		/** @brief This function returns the field’s default value.
		 @return Returns the default value of the field.
		 Note: The getDefaultValue method can only be called for specific valid fieldtypes. */
		internal string GetDefaultValue()
		{

			idrs_exception ltException = new idrs_exception();
			IntPtr lnReturnValue = CFormTextField_GetDefaultValue(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			// Same pattern as GetValue: the native string is wrapped, read and disposed before the
			// method returns.
			using (WGidrs_string lsReturnValue = new WGidrs_string(lnReturnValue, true))
			{
				return lsReturnValue.GetBuffer();
			}
		}

		/** @brief Returns whether the Multiline flag is set.
		 @return Returns True if the Multiline flag is set, else False. */
		internal bool GetMultiline()
		{

			idrs_exception ltException = new idrs_exception();
			int lnReturnValue = CFormTextField_GetMultiline(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			// The native flag is an int; any nonzero value maps to true, not just 1.
			if (lnReturnValue != 0) return true;
			return false;
		}

		/** @brief Returns the value of the MaxLen entry, which indicates the maximum length of the field’s text, in characters. */
		internal uint GetMaxLength()
		{

			idrs_exception ltException = new idrs_exception();
			uint lnReturnValue = CFormTextField_GetMaxLength(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			return lnReturnValue;
		}

		/** @brief This function returns the location of the field with reference to the page on which it is located.
		 @return Returns the rectangle that represents the field location with respect to the page on which it is located. */
		internal CIDRSRect GetBoundingBox()
		{

			idrs_exception ltException = new idrs_exception();
			IDRS_RECT lnReturnValue = CFormTextField_GetBoundingBox(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			return new CIDRSRect(lnReturnValue);
		}

		/** @brief Return Alternate Name of the field 
		 */
		internal string GetAlternateName()
		{

			idrs_exception ltException = new idrs_exception();
			IntPtr lnReturnValue = CFormTextField_GetAlternateName(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			// Same pattern as GetValue: the native string is wrapped, read and disposed before the
			// method returns.
			using (WGidrs_string lsReturnValue = new WGidrs_string(lnReturnValue, true))
			{
				return lsReturnValue.GetBuffer();
			}
		}

		/** @brief This function sets the field’s current value.
		 @param argValue The string containing the new value for the field. */
		internal void SetValue(string argValue)
		{

			idrs_exception ltException = new idrs_exception();
			// The native copy of argValue lives only inside this block, so its pointer must not be
			// kept after the call returns.
			using (WGidrs_string lsValue = new WGidrs_string(argValue))
			{
				CFormTextField_SetValue(m_classPointer, lsValue.GetPointer(), ref ltException);
				if (ltException.ErrorCode > 0)
				{
					throw new CIDRSException(ltException);
				}
			}
		}

		/** @brief This function sets the field’s default value.
		 @param argValue The string containing the text to set as the field’s default value. */
		internal void SetDefaultValue(string argValue)
		{

			idrs_exception ltException = new idrs_exception();
			// The native copy of argValue is disposed after the call and the error check.
			using (WGidrs_string lsValue = new WGidrs_string(argValue))
			{
				CFormTextField_SetDefaultValue(m_classPointer, lsValue.GetPointer(), ref ltException);
				if (ltException.ErrorCode > 0)
				{
					throw new CIDRSException(ltException);
				}
			}
		}

		/** @brief This function sets the Multiline flag.
		 @param bValue True to set the Multiline flag, False to reset it. */
		internal void SetMultiline(bool bValue)
		{

			idrs_exception ltException = new idrs_exception();
			// The bool is passed to the int parameter explicitly as 1 or 0.
			CFormTextField_SetMultiline(m_classPointer, bValue ? 1 : 0, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
		}

		/** @brief Sets the MaxLen entry, which indicates the maximum length of the field’s text, in characters.
		 @param argMaxLength Specifies the new value for MaxLen property. */
		internal void SetMaxLength(uint argMaxLength)
		{

			idrs_exception ltException = new idrs_exception();
			CFormTextField_SetMaxLength(m_classPointer, argMaxLength, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
		}

		/** @brief This function sets the location of the field with reference to the page on which it is located.
		 @param stBoundingBox Passes the rectangle that represents the field location with respect to the page on which it is located. */
		internal void SetBoundingBox(CIDRSRect stBoundingBox)
		{

			idrs_exception ltException = new idrs_exception();
			// The rectangle is copied into the interop struct and passed by reference.
			IDRS_RECT lstBoundingBox = new IDRS_RECT(stBoundingBox);
			CFormTextField_SetBoundingBox(m_classPointer, ref lstBoundingBox, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			// On success the caller's rectangle is refreshed from the struct the native call
			// received, so any change made there is copied back. On failure the exception above
			// skips this, and the caller's rectangle is left as it was.
			stBoundingBox.Update(lstBoundingBox);
		}

		/** @brief Sets Alternate Name of the field 
		 */
		internal void SetAlternateName(string strAlternateName)
		{

			idrs_exception ltException = new idrs_exception();
			// The native string lives until the call and its error check are done.
			using (WGidrs_string lstrAlternateName = new WGidrs_string(strAlternateName))
			{
				CFormTextField_SetAlternateName(m_classPointer, lstrAlternateName.GetPointer(), ref ltException);
				if (ltException.ErrorCode > 0)
				{
					throw new CIDRSException(ltException);
				}
			}
		}

		/** @brief Constructor (shouldn't be called directly)
		 * @details This constructor shouldn't be called directly (Create should be used instead) */
		internal WGFormTextField()
		{
			WrapperGlue.SetDllImportResolver();
		}

		/** @brief Destroy object
		 * @details Destroys object through native library
		 * @exception CIDRSException Exception might be thrown upon API failure. */
		internal void Destroy()
		{
			// Borrowed pointers and an already zeroed pointer are skipped, so Destroy can be
			// called more than once.
			if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
			{
				return;
			}

			idrs_exception ltException = new idrs_exception();
			CFormTextField_Destroy(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// The pointer is cleared only after a successful native destroy; on error it is kept
			// and the exception propagates.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			// If Destroy throws, SuppressFinalize is not reached.
			Destroy();
			GC.SuppressFinalize(this);
		}

		/** @brief Returns native pointer */
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/** @brief Sets pointer
		 * @details In some cases we want to reuse existing object rather than creating new one. */
		internal void SetPointer(IntPtr ptr)
		{
			// Any pointer held before is replaced without being destroyed. The new one is treated
			// as borrowed, so Destroy will not free it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
