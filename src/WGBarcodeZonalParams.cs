using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wrapper class internal glue class to perform pinvoke member function calls.
	/// </summary>
	internal class WGBarcodeZonalParams : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Define externals.
		/// </summary>
		#region idrsnetframeworkcode externals
		/// <summary>
		/// External pinvoke function to destroy a native array interface.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalParamsCreate.idrs.CBarcodeZonalParams_Create()
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeZonalParams_Create(ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalParamsDestroy.idrs.CBarcodeZonalParams_Destroy(idrs.CObjPtr pCBarcodeZonalParams)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeZonalParams_Destroy(IntPtr argCBarcodeZonalParams, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function idrs.IsNullObject(idrs.CObjPtr pCObj)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalParamsGetZonalSettings.idrs.CBarcodeZonalParams_GetZonalSettings(idrs.CObjPtr pCBarcodeZonalParams)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeZonalParams_GetZonalSettings(IntPtr argCBarcodeZonalParams, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalParamsSetZonalSettings.idrs.CBarcodeZonalParams_SetZonalSettings(idrs.CObjPtr pCBarcodeZonalParams, idrs.CObjPtr pZonalSettings)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeZonalParams_SetZonalSettings(IntPtr argCBarcodeZonalParams, IntPtr argxZonalSettings, ref idrs_exception pargException);
		#endregion

		/// <summary>
		/// Cached wrapper for the zonal settings array last returned by the native object.
		/// GetZonalSettings reuses it while the native side keeps handing back the same array, and
		/// Destroy disposes it.
		/// </summary>
		internal CIDRSObjArray<CBarcodeZonalSettings> m_objarrGetZonalSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBarcodeZonalParams" /> class.
		/// </summary>
		/// <param name="ptr">pointer to an existing class</param>
		/// <param name="isFromCreate">if set to <c>true</c> [is from create].</param>
		internal WGBarcodeZonalParams(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create()
		{
			idrs_exception lexception = new idrs_exception();

			// Cleared before the native call so that, if the call reports an error and this method
			// throws, Destroy treats the pointer as not owned and does not free it.
			m_isClassPointerFromCreate = false;

			m_classPointer = CBarcodeZonalParams_Create(ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Only a successful create makes this wrapper the owner that Destroy frees.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CIDRSObjArray<CBarcodeZonalSettings> GetZonalSettings()
		{
			idrs_exception lexception = new idrs_exception();

			IntPtr lresult = CBarcodeZonalParams_GetZonalSettings(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// There are three cases. On the first call the returned array is wrapped. When the
			// native side returns a different array, a new wrapper replaces the cached one. When
			// it returns the same array, the cached wrapper is kept and the extra interface from
			// this call is released below.
			if (m_objarrGetZonalSettings == null)
				m_objarrGetZonalSettings = new CIDRSObjArray<CBarcodeZonalSettings>(lresult, true);
			else if (m_objarrGetZonalSettings.IsArrayPtrDifferent(lresult))
			{
				m_objarrGetZonalSettings = new CIDRSObjArray<CBarcodeZonalSettings>(lresult, true);
			}
			else
			{
				// The interface returned by this call is not kept, so it is released here. An
				// error is raised only after the release has been attempted.
				ArrayInterface_Destroy(lresult, ref lexception);
				if (lexception.ErrorCode > 0)
					throw new CIDRSException(lexception);
			}
			return m_objarrGetZonalSettings;
		}

		internal void SetZonalSettings(CIDRSObjArray<CBarcodeZonalSettings> argxZonalSettings)
		{
			idrs_exception lexception = new idrs_exception();

			// argxZonalSettings must not be null. GetPointer is called on it directly, so null
			// throws NullReferenceException before the native call.
			CBarcodeZonalParams_SetZonalSettings(m_classPointer, argxZonalSettings.GetPointer(), ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		internal WGBarcodeZonalParams()
		{
			WrapperGlue.SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Borrowed pointers are left alone, as are pointers already destroyed. Borrowed ones
			// come from the constructor with isFromCreate false or from SetPointer. This makes a
			// second Destroy call a no-op.
			if ((!m_isClassPointerFromCreate) || (m_classPointer == System.IntPtr.Zero))
				return;

			// The cached array wrapper is disposed before the native object it was obtained from.
			if (m_objarrGetZonalSettings != null)
				m_objarrGetZonalSettings.Dispose();

			idrs_exception lexception = new idrs_exception();

			CBarcodeZonalParams_Destroy(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Zeroed only after the native destroy succeeds. If it throws, the pointer stays owned
			// and a later Destroy call tries again.
			m_classPointer = System.IntPtr.Zero;

			return;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the pointer.
		/// </summary>
		/// <returns></returns>
		internal System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Sets the pointer.
		/// </summary>
		/// <param name="ptr">The PTR.</param>
		internal void SetPointer(System.IntPtr ptr)
		{
			m_classPointer = ptr;
			// A pointer set from outside is borrowed, and Destroy will never free it.
			m_isClassPointerFromCreate = false;
			return;
		}
	}
}
