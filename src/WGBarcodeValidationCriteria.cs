/*
 * Wraps a native barcode validation criteria object, reached through an IntPtr, and forwards each
 * accessor to a matching C export from idrsc16.dll. A criteria object is built for one BarcodeType
 * with an enabled flag. After that, the type can only be read back, while the enabled flag and the
 * minimum confidence can be read and changed. Each call passes a new idrs_exception by reference
 * and throws CIDRSException when its ErrorCode is positive. Create marks the pointer as owned;
 * Destroy and Dispose never free pointers adopted through the constructor or SetPointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wrapper class internal glue class to perform pinvoke member function calls.
	/// </summary>
	internal class WGBarcodeValidationCriteria : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Define externals.
		/// </summary>
		#region idrsnetframeworkcode externals
		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaCreate.idrs.CBarcodeValidationCriteria_Create(idrs.BARCODE_TYPE barcodeType, idrs.BOOL enabled)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeValidationCriteria_Create(BarcodeType evBarcodeType, int bEnabled, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaDestroy.idrs.CBarcodeValidationCriteria_Destroy(idrs.CObjPtr pCBarcodeValidationCriteria)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeValidationCriteria_Destroy(IntPtr argCBarcodeValidationCriteria, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function idrs.IsNullObject(idrs.CObjPtr pCObj)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaGetBarcodeType.idrs.CBarcodeValidationCriteria_GetBarcodeType(idrs.CObjPtr pCBarcodeValidationCriteria)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern BarcodeType CBarcodeValidationCriteria_GetBarcodeType(IntPtr argCBarcodeValidationCriteria, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaGetEnabled.idrs.CBarcodeValidationCriteria_GetEnabled(idrs.CObjPtr pCBarcodeValidationCriteria)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CBarcodeValidationCriteria_GetEnabled(IntPtr argCBarcodeValidationCriteria, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaSetEnabled.idrs.CBarcodeValidationCriteria_SetEnabled(idrs.CObjPtr pCBarcodeValidationCriteria, idrs.BOOL enabled)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeValidationCriteria_SetEnabled(IntPtr argCBarcodeValidationCriteria, int bEnabled, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaGetMinimumConfidence.idrs.CBarcodeValidationCriteria_GetMinimumConfidence(idrs.CObjPtr pCBarcodeValidationCriteria)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CBarcodeValidationCriteria_GetMinimumConfidence(IntPtr argCBarcodeValidationCriteria, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeValidationCriteriaSetMinimumConfidence.idrs.CBarcodeValidationCriteria_SetMinimumConfidence(idrs.CObjPtr pCBarcodeValidationCriteria, idrs.UINT minimumConfidence)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeValidationCriteria_SetMinimumConfidence(IntPtr argCBarcodeValidationCriteria, uint uiMinimumConfidence, ref idrs_exception pargException);
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBarcodeValidationCriteria" /> class.
		/// </summary>
		/// <param name="ptr">pointer to an existing class</param>
		/// <param name="isFromCreate">if set to <c>true</c> [is from create].</param>
		internal WGBarcodeValidationCriteria(IntPtr ptr, bool isFromCreate = false)
		{
			// Called first in both constructors, before any pointer is stored or any native
			// function is invoked through this instance.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			// Passing true hands ownership to this wrapper, so Destroy will free ptr; the default
			// false keeps the pointer borrowed.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(BarcodeType evBarcodeType, bool bEnabled)
		{
			idrs_exception lexception = new idrs_exception();

			// Cleared before the native call so that a failed Create leaves the wrapper not owning
			// the pointer it just stored.
			m_isClassPointerFromCreate = false;

			// The enum value goes across as is, and bEnabled becomes 1 or 0; for example,
			// Create(t, true) sends t and 1.
			m_classPointer = CBarcodeValidationCriteria_Create(evBarcodeType, bEnabled ? 1 : 0, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Reached only when ErrorCode was zero or negative.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal BarcodeType GetBarcodeType()
		{
			idrs_exception lexception = new idrs_exception();

			// The enum is taken straight from the native return value, with no check here that it
			// is a defined BarcodeType member.
			BarcodeType lresult = CBarcodeValidationCriteria_GetBarcodeType(m_classPointer, ref lexception);

			// When ErrorCode is positive the result is discarded, so callers never see a value
			// from a failed call.
			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return lresult;
		}

		internal bool GetEnabled()
		{
			idrs_exception lexception = new idrs_exception();

			int llresult = CBarcodeValidationCriteria_GetEnabled(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			bool lbresult;
			// Nonzero means enabled: a native 1 or -1 both give true, and only 0 gives false.
			if (llresult != 0)
				lbresult = true;
			else
				lbresult = false;

			return lbresult;
		}

		internal void SetEnabled(bool bEnabled)
		{
			idrs_exception lexception = new idrs_exception();

			// true is sent as 1 and false as 0.
			CBarcodeValidationCriteria_SetEnabled(m_classPointer, bEnabled ? 1 : 0, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		internal uint GetMinimumConfidence()
		{
			idrs_exception lexception = new idrs_exception();

			// Returned unchanged as an unsigned value; this wrapper applies no range check of its
			// own.
			uint lresult = CBarcodeValidationCriteria_GetMinimumConfidence(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return lresult;
		}

		internal void SetMinimumConfidence(uint uiMinimumConfidence)
		{
			idrs_exception lexception = new idrs_exception();

			// Passed through with no range check here; a rejection by the native side shows up
			// only as a positive ErrorCode below.
			CBarcodeValidationCriteria_SetMinimumConfidence(m_classPointer, uiMinimumConfidence, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		/// <summary>
		/// Sets up import resolution only; m_classPointer must later come from Create or SetPointer
		/// before any accessor is used.
		/// </summary>
		internal WGBarcodeValidationCriteria()
		{
			WrapperGlue.SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Returns without a native call for a borrowed pointer or one already zeroed, so
			// repeated Dispose calls make no further native call.
			if ((!m_isClassPointerFromCreate) || (m_classPointer == System.IntPtr.Zero))
				return;

			idrs_exception lexception = new idrs_exception();

			CBarcodeValidationCriteria_Destroy(m_classPointer, ref lexception);

			// A throw here leaves the pointer and the ownership flag set, so another Destroy will
			// try to free the pointer again.
			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Zeroing the pointer is what stops a second Destroy from freeing it twice.
			m_classPointer = System.IntPtr.Zero;

			return;
		}

		public void Dispose()
		{
			Destroy();
			// Skipped when Destroy throws, because the exception leaves Dispose first.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the pointer.
		/// </summary>
		/// <returns></returns>
		internal System.IntPtr GetPointer()
		{
			// Callers that pass this pointer elsewhere do not take ownership; Destroy may still
			// free it.
			return m_classPointer;
		}

		/// <summary>
		/// Sets the pointer.
		/// </summary>
		/// <param name="ptr">The PTR.</param>
		internal void SetPointer(System.IntPtr ptr)
		{
			// Adopts ptr as borrowed, so Destroy will skip it; an owned pointer held before this
			// call is not freed here.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
			return;
		}
	}
}
