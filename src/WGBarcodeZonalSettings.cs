/*
 * Wraps a native barcode zonal settings object and exposes its context and its zones through
 * exports from idrsc16.dll. Each native call takes a fresh idrs_exception and throws
 * CIDRSException on a positive ErrorCode. GetContext wraps the returned pointer in a
 * CBarcodeContext and returns null when IsNullObject reports 1. GetZones keeps the CIDRSObjArray
 * it builds in m_objarrGetZones and reuses it while the native side keeps returning the same
 * array, destroying the duplicate interface each time. Destroy disposes that cached array and then
 * the native object, but only for a pointer obtained through Create.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wrapper class internal glue class to perform pinvoke member function calls.
	/// </summary>
	internal class WGBarcodeZonalSettings : WrapperGlue, IDisposable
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
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsCreate.idrs.CBarcodeZonalSettings_Create()
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeZonalSettings_Create(ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsDestroy.idrs.CBarcodeZonalSettings_Destroy(idrs.CObjPtr pCBarcodeZonalSettings)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeZonalSettings_Destroy(IntPtr argCBarcodeZonalSettings, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function idrs.IsNullObject(idrs.CObjPtr pCObj)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsGetContext.idrs.CBarcodeZonalSettings_GetContext(idrs.CObjPtr pCBarcodeZonalSettings)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeZonalSettings_GetContext(IntPtr argCBarcodeZonalSettings, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsSetContext.idrs.CBarcodeZonalSettings_SetContext(idrs.CObjPtr pCBarcodeZonalSettings, idrs.CObjPtr pContext)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeZonalSettings_SetContext(IntPtr argCBarcodeZonalSettings, IntPtr argContext, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsGetZones.idrs.CBarcodeZonalSettings_GetZones(idrs.CObjPtr pCBarcodeZonalSettings)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CBarcodeZonalSettings_GetZones(IntPtr argCBarcodeZonalSettings, ref idrs_exception pargException);

		/// <summary>
		/// External pinvoke function =idrs!=CBarcodeZonalSettingsSetZones.idrs.CBarcodeZonalSettings_SetZones(idrs.CObjPtr pCBarcodeZonalSettings, idrs.CObjPtr pZones)
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CBarcodeZonalSettings_SetZones(IntPtr argCBarcodeZonalSettings, IntPtr argZones, ref idrs_exception pargException);
		#endregion

		/// <summary>
		/// Cache for GetZones: replaced when a different native array comes back, reused otherwise,
		/// and disposed by Destroy when this wrapper owns its pointer.
		/// </summary>
		internal CIDRSObjArray<CPolygon> m_objarrGetZones;

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBarcodeZonalSettings" /> class.
		/// </summary>
		/// <param name="ptr">pointer to an existing class</param>
		/// <param name="isFromCreate">if set to <c>true</c> [is from create].</param>
		internal WGBarcodeZonalSettings(IntPtr ptr, bool isFromCreate = false)
		{
			// Runs before any pointer is stored, as the parameterless constructor also does.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			// true makes Destroy free ptr and dispose the cached zones array; false makes Destroy
			// skip both.
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create()
		{
			idrs_exception lexception = new idrs_exception();

			// Cleared first so that a failed native create does not leave the wrapper owning the
			// stored pointer.
			m_isClassPointerFromCreate = false;

			m_classPointer = CBarcodeZonalSettings_Create(ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Set only after the native call succeeds.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CBarcodeContext GetContext()
		{
			idrs_exception lexception = new idrs_exception();

			IntPtr lresult = CBarcodeZonalSettings_GetContext(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// The wrapper is built before the null check, with true as its second argument, so the
			// null case below must dispose it before returning.
			CBarcodeContext lobj = new CBarcodeContext(lresult, true);
			// Only a result of exactly 1 means the native object is null; any other value returns
			// the wrapper.
			if (IsNullObject(lresult) == 1)
			{
				lobj.Dispose();
				return null;
			}
			return lobj;
		}

		internal void SetContext(CBarcodeContext argContext)
		{
			idrs_exception lexception = new idrs_exception();

			// A null context is sent as IntPtr.Zero instead of causing a throw.
			CBarcodeZonalSettings_SetContext(m_classPointer, argContext == null ? IntPtr.Zero : argContext.GetPointer(), ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		internal CIDRSObjArray<CPolygon> GetZones()
		{
			idrs_exception lexception = new idrs_exception();

			IntPtr lresult = CBarcodeZonalSettings_GetZones(m_classPointer, ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// On the first call, the native array is wrapped and cached.
			if (m_objarrGetZones == null)
				m_objarrGetZones = new CIDRSObjArray<CPolygon>(lresult, true);
			else if (m_objarrGetZones.IsArrayPtrDifferent(lresult))
			{
				// The native side returned a different array, so a new wrapper replaces the cached
				// one; the old wrapper is not disposed here.
				m_objarrGetZones = new CIDRSObjArray<CPolygon>(lresult, true);
			}
			else
			{
				// The array matches the cached wrapper, so the extra array interface just returned
				// is destroyed and the cached wrapper is kept; repeated calls then give back the
				// same object.
				ArrayInterface_Destroy(lresult, ref lexception);
				if (lexception.ErrorCode > 0)
					throw new CIDRSException(lexception);
			}
			// Callers receive the shared cached instance, not a copy.
			return m_objarrGetZones;
		}

		internal void SetZones(CIDRSObjArray<CPolygon> argZones)
		{
			idrs_exception lexception = new idrs_exception();

			// Unlike SetContext, a null argZones is not mapped to zero; calling GetPointer on null
			// throws NullReferenceException before any native call.
			CBarcodeZonalSettings_SetZones(m_classPointer, argZones.GetPointer(), ref lexception);

			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			return;
		}

		internal WGBarcodeZonalSettings()
		{
			WrapperGlue.SetDllImportResolver();
		}

		internal void Destroy()
		{
			// A borrowed or already freed pointer returns here, which also skips disposing the
			// cached zones array.
			if ((!m_isClassPointerFromCreate) || (m_classPointer == System.IntPtr.Zero))
				return;

			// The cached array is disposed before the native object it came from is destroyed.
			if (m_objarrGetZones != null)
				m_objarrGetZones.Dispose();

			idrs_exception lexception = new idrs_exception();

			CBarcodeZonalSettings_Destroy(m_classPointer, ref lexception);

			// If this throws, the cached array is already disposed, but the pointer and the
			// ownership flag stay set.
			if (lexception.ErrorCode > 0)
				throw new CIDRSException(lexception);

			// Zeroing the pointer makes any later Destroy return early.
			m_classPointer = System.IntPtr.Zero;

			return;
		}

		public void Dispose()
		{
			Destroy();
			// Not reached when Destroy throws.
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
			// Adopts ptr without ownership, so Destroy will neither free it nor dispose
			// m_objarrGetZones; any previously owned pointer is not freed here.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
			return;
		}
	}
}
