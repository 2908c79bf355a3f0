/*
 * Holds a native Code 128 options object behind an IntPtr and forwards each get or set to a
 * matching C export from idrsc16.dll. Every call passes a fresh idrs_exception by reference and
 * throws CIDRSException when its ErrorCode comes back positive. Booleans cross the boundary as
 * int: they are sent as 1 or 0, and any nonzero value read back counts as true. The pointer is
 * either made by Create, which marks it owned, or adopted through the constructor or SetPointer.
 * Destroy, and so Dispose, frees only an owned, nonzero pointer and then zeroes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wrapper class internal glue class to perform pinvoke member function calls.
	/// </summary>
	internal class WGBarcodeSpecificOptionsCode128 : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Define externals.
		/// </summary>
		#region idrsnetframeworkcode externals
		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128Create.idrs.CBarcodeSpecificOptionsCode128_Create(idrs.BOOL enableControlCode, idrs.BOOL useMapping)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeSpecificOptionsCode128_Create(int benableControlCode, int buseMapping, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128Destroy.idrs.CBarcodeSpecificOptionsCode128_Destroy(idrs.CObjPtr pCBarcodeSpecificOptionsCode128)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeSpecificOptionsCode128_Destroy(IntPtr argCBarcodeSpecificOptionsCode128, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function idrs.IsNullObject(idrs.CObjPtr pCObj)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128IsControlCodeEnabled.idrs.CBarcodeSpecificOptionsCode128_IsControlCodeEnabled(idrs.CObjPtr pCBarcodeSpecificOptionsCode128)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CBarcodeSpecificOptionsCode128_IsControlCodeEnabled(IntPtr argCBarcodeSpecificOptionsCode128, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128SetControlCodeStatus.idrs.CBarcodeSpecificOptionsCode128_SetControlCodeStatus(idrs.CObjPtr pCBarcodeSpecificOptionsCode128, idrs.BOOL enable)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeSpecificOptionsCode128_SetControlCodeStatus(IntPtr argCBarcodeSpecificOptionsCode128, int bEnable, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128IsMappingEnabled.idrs.CBarcodeSpecificOptionsCode128_IsMappingEnabled(idrs.CObjPtr pCBarcodeSpecificOptionsCode128)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CBarcodeSpecificOptionsCode128_IsMappingEnabled(IntPtr argCBarcodeSpecificOptionsCode128, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeSpecificOptionsCode128SetMappingStatus.idrs.CBarcodeSpecificOptionsCode128_SetMappingStatus(idrs.CObjPtr pCBarcodeSpecificOptionsCode128, idrs.BOOL enable)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeSpecificOptionsCode128_SetMappingStatus(IntPtr argCBarcodeSpecificOptionsCode128, int bUseMapping, ref idrs_exception pargException);
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBarcodeSpecificOptionsCode128" /> class.
		/// </summary>
		/// <param name="ptr">pointer to an existing class</param>
		/// <param name="isFromCreate">if set to <c>true</c> [is from create].</param>
		internal WGBarcodeSpecificOptionsCode128(IntPtr ptr, bool isFromCreate = false)
		{
			// Runs before any pointer is stored, and so before the first native call made through
			// this instance.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			// Passing true makes this wrapper free ptr in Destroy; the default false leaves the
			// pointer borrowed and never freed here.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(bool benableControlCode, bool buseMapping)
		{
			idrs_exception lexception = new idrs_exception();

			// Cleared before the native call so that, if Create throws, the wrapper does not own
			// whatever pointer was stored and Destroy skips it.
			m_isClassPointerFromCreate = false;

			// The bools are sent as 1 or 0, and the returned pointer replaces m_classPointer; no
			// earlier pointer is destroyed here.
			m_classPointer = CBarcodeSpecificOptionsCode128_Create(benableControlCode ? 1 : 0, buseMapping ? 1 : 0, ref lexception);

			// Only a positive ErrorCode counts as failure; a zero or negative code lets the method
			// continue.
			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Set only after the call succeeds, so Destroy frees only pointers that this method
			// created.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal bool IsControlCodeEnabled()
		{
			idrs_exception lexception = new idrs_exception();

			int llresult = CBarcodeSpecificOptionsCode128_IsControlCodeEnabled(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			bool lbresult;
			// Any nonzero int maps to true, so a native 2 reads as true and only 0 reads as false.
			if (llresult != 0)
				lbresult = true;
			else
				lbresult = false;

			return lbresult;
		}

		internal void SetControlCodeStatus(bool bEnable)
		{
			idrs_exception lexception = new idrs_exception();

			// true is sent as 1 and false as 0, matching how the getters read values back.
			CBarcodeSpecificOptionsCode128_SetControlCodeStatus(m_classPointer, bEnable ? 1 : 0, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		internal bool IsMappingEnabled()
		{
			idrs_exception lexception = new idrs_exception();

			int llresult = CBarcodeSpecificOptionsCode128_IsMappingEnabled(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			bool lbresult;
			if (llresult != 0)
				lbresult = true;
			else
				lbresult = false;

			return lbresult;
		}

		internal void SetMappingStatus(bool bUseMapping)
		{
			idrs_exception lexception = new idrs_exception();

			CBarcodeSpecificOptionsCode128_SetMappingStatus(m_classPointer, bUseMapping ? 1 : 0, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		/// <summary>
		/// Leaves the pointer fields unset, so Create or SetPointer must supply a native pointer
		/// before any accessor runs, since the accessors pass m_classPointer unchecked.
		/// </summary>
		internal WGBarcodeSpecificOptionsCode128()
		{
			WrapperGlue.SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Makes no native call for a borrowed pointer or one already zeroed, so repeated
			// Destroy or Dispose calls do nothing further.
			if ((!m_isClassPointerFromCreate) || (m_classPointer == System.IntPtr.Zero))
				return;

			idrs_exception lexception = new idrs_exception();

			CBarcodeSpecificOptionsCode128_Destroy(m_classPointer, ref lexception);

			// A throw here leaves m_classPointer and the ownership flag unchanged, so a later
			// Destroy tries to free the pointer again.
			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Zeroing the pointer is what makes the early return above catch a repeat call.
			m_classPointer = System.IntPtr.Zero;

			return;
		}

		public void Dispose()
		{
			Destroy();
			// Reached only when Destroy returns without throwing.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the pointer.
		/// </summary>
		/// <returns></returns>
		internal System.IntPtr GetPointer()
		{
			// Returns zero after a successful Destroy; ownership stays with this wrapper.
			return m_classPointer;
		}

		/// <summary>
		/// Sets the pointer.
		/// </summary>
		/// <param name="ptr">The PTR.</param>
		internal void SetPointer(System.IntPtr ptr)
		{
			m_classPointer = ptr;
			// The new pointer is borrowed, so Destroy will not free it, and a pointer that Create
			// made earlier is not freed by this call.
			m_isClassPointerFromCreate = false;
			return;
		}
	}
}
