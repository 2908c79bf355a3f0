/*
 * Thin managed wrappers over native output-parameter, zonal OCR, zone description and page
 * objects. Each wrapper holds a native pointer in the inherited m_classPointer and forwards its
 * getters and setters to Cdecl entry points in idrsc16.dll. Every native call fills a local
 * idrs_exception, and a positive ErrorCode is rethrown as CIDRSException before any result is
 * used. Wrappers with a Create overload mark the pointer they build as owned, so Destroy frees it;
 * a pointer passed to a constructor or to SetPointer is left alone. Getters that return a single
 * object wrap the returned pointer, then check IsNullObject and return null instead of the wrapper
 * when it reports 1.
 */
using System;
using System.Runtime.InteropServices;
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1401 // P/Invokes should not be visible

namespace IDRSNET
{	
	/// <summary>
	/// Wraps a native COdtOutputParams object, which holds a page layout value and two option
	/// objects (JPEG compression and page size) that are read and written as pointers.
	/// </summary>
	internal class WGOdtOutputParams: WrapperGlue, IDisposable
	{
		/// <summary>
		/// Each entry point after creation takes the native object pointer first and reports
		/// failure through the ref idrs_exception, which every caller below checks before using the
		/// result.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COdtOutputParams_Create(PageLayout evPageLayout, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COdtOutputParams_Destroy(IntPtr argCOdtOutputParams, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern PageLayout COdtOutputParams_GetPageLayout(IntPtr argCOdtOutputParams, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COdtOutputParams_GetJpegCompressionOptions(IntPtr argCOdtOutputParams, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COdtOutputParams_SetJpegCompressionOptions(IntPtr argCOdtOutputParams, IntPtr argJpegCompressionOptions, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COdtOutputParams_GetPageSizeOptions(IntPtr argCOdtOutputParams, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COdtOutputParams_SetPageSizeOptions(IntPtr argCOdtOutputParams, IntPtr argPageSizeOptions, ref idrs_exception pargException);
		/// <summary>
		/// Wraps an existing pointer. isFromCreate defaults to false, so Destroy leaves a pointer
		/// obtained this way untouched unless the caller passes true.
		/// </summary>
		internal WGOdtOutputParams(IntPtr ptr, bool isFromCreate = false)
		{
			// Called in every constructor so it runs before this instance makes any native call.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		internal IntPtr Create(PageLayout evPageLayout)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// The ownership flag is cleared before the native call. If creation fails and throws,
			// Destroy will then not try to free whatever pointer was stored.
			m_isClassPointerFromCreate = false;
			m_classPointer = COdtOutputParams_Create(evPageLayout, ref localIdrsException);
			// Only a positive ErrorCode counts as failure. A zero or negative code falls through,
			// and the returned pointer is kept.
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The flag is set only after success, so a pointer built by Create is the case Destroy
			// frees.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		internal PageLayout GetPageLayout()
		{
			idrs_exception localIdrsException = new idrs_exception();
			PageLayout retVal = COdtOutputParams_GetPageLayout(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal CJpegCompressionOptions GetJpegCompressionOptions()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = COdtOutputParams_GetJpegCompressionOptions(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The returned pointer is wrapped first and only then tested. When IsNullObject
			// reports 1, the wrapper is disposed at once and the caller gets null, so a null
			// result stands for a native null object rather than an empty wrapper.
			CJpegCompressionOptions result = new CJpegCompressionOptions(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetJpegCompressionOptions(CJpegCompressionOptions argJpegCompressionOptions)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null argument is passed as IntPtr.Zero instead of being dereferenced. Any other
			// argument contributes its current native pointer.
			COdtOutputParams_SetJpegCompressionOptions(m_classPointer, argJpegCompressionOptions == null ? IntPtr.Zero : argJpegCompressionOptions.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal CPageSizeOptions GetPageSizeOptions()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = COdtOutputParams_GetPageSizeOptions(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// Uses the same wrap-then-check sequence as GetJpegCompressionOptions, so callers must
			// handle a null result.
			CPageSizeOptions result = new CPageSizeOptions(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetPageSizeOptions(CPageSizeOptions argPageSizeOptions)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null option object becomes IntPtr.Zero, matching SetJpegCompressionOptions.
			COdtOutputParams_SetPageSizeOptions(m_classPointer, argPageSizeOptions == null ? IntPtr.Zero : argPageSizeOptions.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		/// <summary>
		/// The parameterless form sets no pointer here. A later Create or SetPointer call supplies
		/// one before any getter or setter is used.
		/// </summary>
		internal WGOdtOutputParams() { WrapperGlue.SetDllImportResolver(); }
		/// <summary>
		/// Frees the native object only when this wrapper created it and still holds a non-zero
		/// pointer. The pointer is zeroed after a successful destroy, so a second Dispose finds
		/// IntPtr.Zero and does nothing. If the native destroy reports an error, the throw happens
		/// before zeroing and the pointer stays set.
		/// </summary>
		internal void Destroy() { if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) { idrs_exception exception = new idrs_exception(); COdtOutputParams_Destroy(m_classPointer, ref exception); if (exception.ErrorCode > 0) { throw new CIDRSException(exception); } m_classPointer = IntPtr.Zero; } }
		/// <summary>
		/// Runs Destroy and then suppresses finalization. An exception from Destroy propagates and
		/// skips the suppression call.
		/// </summary>
		public void Dispose() { Destroy(); GC.SuppressFinalize(this); }
		internal IntPtr GetPointer() { return m_classPointer; }
		/// <summary>
		/// Replacing the pointer also drops ownership, so Destroy never frees a pointer handed in
		/// here.
		/// </summary>
		internal void SetPointer(IntPtr ptr) { m_classPointer = ptr; m_isClassPointerFromCreate = false; }
	}
	/// <summary>
	/// Wraps native zonal OCR settings: an OCR context object and an array of zone descriptions,
	/// with the array wrapper cached between GetZones calls.
	/// </summary>
	internal class WGOcrZonalSettings: WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZonalSettings_Create(ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZonalSettings_Destroy(IntPtr argCOcrZonalSettings, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZonalSettings_GetContext(IntPtr argCOcrZonalSettings, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZonalSettings_SetContext(IntPtr argCOcrZonalSettings, IntPtr argContext, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZonalSettings_GetZones(IntPtr argCOcrZonalSettings, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZonalSettings_SetZones(IntPtr argCOcrZonalSettings, IntPtr argxZones, ref idrs_exception pargException);
		/// <summary>
		/// Wrapper returned by GetZones, kept so repeated calls can hand back one instance. It is
		/// null until the first call and is disposed by Destroy when this wrapper owns its native
		/// object.
		/// </summary>
		internal CIDRSObjArray<COcrZoneDescription> m_objarrGetZones = null;
		internal WGOcrZonalSettings(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		internal IntPtr Create()
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			m_classPointer = COcrZonalSettings_Create(ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		internal COcrContext GetContext()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = COcrZonalSettings_GetContext(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// Same sequence as the other object getters: wrap the pointer, then return null if
			// IsNullObject reports 1.
			COcrContext result = new COcrContext(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetContext(COcrContext argContext)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null context is sent as IntPtr.Zero.
			COcrZonalSettings_SetContext(m_classPointer, argContext == null ? IntPtr.Zero : argContext.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		/// <summary>
		/// Returns a cached array wrapper instead of building a new one on every call. For example,
		/// when two calls return the same native pointer P, the first wraps P and stores it. The
		/// second finds that the cached wrapper does not report P as different, passes the returned
		/// pointer to ArrayInterface_Destroy, and returns the stored wrapper, so both callers share
		/// one object.
		/// </summary>
		internal CIDRSObjArray<COcrZoneDescription> GetZones()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = COcrZonalSettings_GetZones(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The first call, or the first after construction, always builds and caches a new
			// wrapper.
			if (m_objarrGetZones == null)
			{
				m_objarrGetZones = new CIDRSObjArray<COcrZoneDescription>(pRetVal, true);
			}
			else if (m_objarrGetZones.IsArrayPtrDifferent(pRetVal))
			{
				// When the cached wrapper reports a different pointer, a fresh wrapper replaces
				// the cached one and becomes the value returned from now on.
				m_objarrGetZones = new CIDRSObjArray<COcrZoneDescription>(pRetVal, true);
			}
			else
			{
				// The cached wrapper is kept and the just-returned pointer goes to
				// ArrayInterface_Destroy. The same localIdrsException is reused for this call's
				// error check, and it is still clear because the earlier check already passed.
				ArrayInterface_Destroy(pRetVal, ref localIdrsException);
				if (localIdrsException.ErrorCode > 0)
				{
					throw new CIDRSException(localIdrsException);
				}
			}
			// Callers receive the cached instance itself, not a copy.
			return m_objarrGetZones;
		}
		internal void SetZones(CIDRSObjArray<COcrZoneDescription> argxZones)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// argxZones is dereferenced with no null check, so callers must pass an array object.
			COcrZonalSettings_SetZones(m_classPointer, argxZones.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal WGOcrZonalSettings() { WrapperGlue.SetDllImportResolver(); }
		/// <summary>
		/// The cached zone array is disposed before the native settings object is destroyed, and
		/// only when this wrapper owns that object. A wrapper around a borrowed pointer leaves its
		/// cache alone.
		/// </summary>
		internal void Destroy() { if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) { if (m_objarrGetZones != null ) { m_objarrGetZones.Dispose(); }idrs_exception exception = new idrs_exception(); COcrZonalSettings_Destroy(m_classPointer, ref exception); if (exception.ErrorCode > 0) { throw new CIDRSException(exception); } m_classPointer = IntPtr.Zero; } }
		public void Dispose() { Destroy(); GC.SuppressFinalize(this); }
		internal IntPtr GetPointer() { return m_classPointer; }
		internal void SetPointer(IntPtr ptr) { m_classPointer = ptr; m_isClassPointerFromCreate = false; }
	}
	/// <summary>
	/// Wraps a native zone description: a ZoneType plus a polygon. It can be created empty, from a
	/// rectangle, or from a polygon.
	/// </summary>
	internal class WGOcrZoneDescription: WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZoneDescription_Create(ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZoneDescription_Create2(ZoneType evZoneType, ref IDRS_RECT rcZone, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZoneDescription_Create3(ZoneType evZoneType, IntPtr argPolygon, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZoneDescription_Destroy(IntPtr argCOcrZoneDescription, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern ZoneType COcrZoneDescription_GetType(IntPtr argCOcrZoneDescription, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZoneDescription_SetType(IntPtr argCOcrZoneDescription, ZoneType evZoneType, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr COcrZoneDescription_GetZone(IntPtr argCOcrZoneDescription, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void COcrZoneDescription_SetZone(IntPtr argCOcrZoneDescription, IntPtr argZone, ref idrs_exception pargException);
		internal WGOcrZoneDescription(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		internal IntPtr Create()
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			// Creates a description with no arguments. Type and zone can be set afterward with
			// SetType and SetZone.
			m_classPointer = COcrZoneDescription_Create(ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		internal IntPtr Create(ZoneType evZoneType, CIDRSRect rcZone)
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			// The CIDRSRect is copied into an IDRS_RECT struct that is passed by reference to the
			// native call.
			IDRS_RECT rcZone2 = new IDRS_RECT(rcZone);
			m_classPointer = COcrZoneDescription_Create2(evZoneType, ref rcZone2, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			// The struct is copied back only after a successful call, so any change the native
			// side makes to the rectangle reaches the caller's CIDRSRect. On failure the throw
			// comes first and rcZone keeps its prior values.
			rcZone.Update(rcZone2);
			return m_classPointer;
		}
		internal IntPtr Create(ZoneType evZoneType, CPolygon argPolygon)
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			// A null polygon is passed as IntPtr.Zero. Otherwise the polygon's current native
			// pointer is used.
			m_classPointer = COcrZoneDescription_Create3(evZoneType, argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		/// <summary>
		/// Through this class, this member hides object.GetType and returns the native zone type
		/// instead of the runtime Type.
		/// </summary>
		internal ZoneType GetType()
		{
			idrs_exception localIdrsException = new idrs_exception();
			ZoneType retVal = COcrZoneDescription_GetType(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal void SetType(ZoneType evZoneType)
		{
			idrs_exception localIdrsException = new idrs_exception();
			COcrZoneDescription_SetType(m_classPointer, evZoneType, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal CPolygon GetZone()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = COcrZoneDescription_GetZone(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The zone polygon follows the same wrap-then-check sequence and may come back null.
			CPolygon result = new CPolygon(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetZone(CPolygon argZone)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null polygon becomes IntPtr.Zero, as in the polygon Create overload.
			COcrZoneDescription_SetZone(m_classPointer, argZone == null ? IntPtr.Zero : argZone.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal WGOcrZoneDescription() { WrapperGlue.SetDllImportResolver(); }
		/// <summary>
		/// Same ownership rule as the other Destroy methods: only a created, non-zero pointer is
		/// freed, and it is zeroed afterward.
		/// </summary>
		internal void Destroy() { if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) { idrs_exception exception = new idrs_exception(); COcrZoneDescription_Destroy(m_classPointer, ref exception); if (exception.ErrorCode > 0) { throw new CIDRSException(exception); } m_classPointer = IntPtr.Zero; } }
		public void Dispose() { Destroy(); GC.SuppressFinalize(this); }
		internal IntPtr GetPointer() { return m_classPointer; }
		internal void SetPointer(IntPtr ptr) { m_classPointer = ptr; m_isClassPointerFromCreate = false; }
	}
	/// <summary>
	/// Read-only wrapper over a native output-parameters object that exposes only its output
	/// format. It has no Create or native destroy call, so it never frees the pointer it holds.
	/// </summary>
	internal class WGOutputParams : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern OutputFormat COutputParams_GetOutputFormat(IntPtr argCOutputParams, ref idrs_exception pargException);
		internal WGOutputParams(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		internal OutputFormat GetOutputFormat()
		{
			idrs_exception localIdrsException = new idrs_exception();
			// The format enum is returned directly from the native call once the error code
			// passes.
			OutputFormat retVal = COutputParams_GetOutputFormat(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal WGOutputParams() { WrapperGlue.SetDllImportResolver(); }
		/// <summary>
		/// Only suppresses finalization; nothing native is released here.
		/// </summary>
		public void Dispose() { GC.SuppressFinalize(this); }
		internal IntPtr GetPointer() { return m_classPointer; }
		internal void SetPointer(IntPtr ptr) { m_classPointer = ptr; m_isClassPointerFromCreate = false; }
	}
	/// <summary>
	/// Wraps a native page, created from a CIDRS instance or from an image. It gives access to the
	/// page's source, work and background images, its page content, and its width, height and
	/// resolution.
	/// </summary>
	internal class WGPage: WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_Create(IntPtr argIDRS, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_Create2(IntPtr argImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPage_Destroy(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPage_SetSourceImage(IntPtr argCPage, IntPtr argImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_GetSourceImage(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CPage_GetWidth(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CPage_GetHeight(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CPage_GetResolution(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_GetPageContent(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPage_SetPageContent(IntPtr argCPage, IntPtr argPageContent, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPage_SetWorkImage(IntPtr argCPage, IntPtr argImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_GetWorkImage(IntPtr argCPage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPage_SetBackgroundImage(IntPtr argCPage, IntPtr argBackgroundImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CPage_GetBackgroundImage(IntPtr argCPage, ref idrs_exception pargException);
		internal WGPage(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}
		internal IntPtr Create(CIDRS argIDRS)
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			// A null CIDRS instance is passed as IntPtr.Zero rather than dereferenced.
			m_classPointer = CPage_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		internal IntPtr Create(CImage argImage)
		{
			idrs_exception localIdrsException = new idrs_exception();
			m_isClassPointerFromCreate = false;
			// This overload builds the page from an image through CPage_Create2. A null image
			// becomes IntPtr.Zero.
			m_classPointer = CPage_Create2(argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}
		internal void SetSourceImage(CImage argImage)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// Passes the image's native pointer, or IntPtr.Zero for null, to the page.
			CPage_SetSourceImage(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal CImage GetSourceImage()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = CPage_GetSourceImage(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// A native null image yields null, and the temporary wrapper is disposed before
			// returning.
			CImage result = new CImage(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal uint GetWidth()
		{
			idrs_exception localIdrsException = new idrs_exception();
			// Width, height and resolution are returned as the unsigned values the native page
			// reports, with no conversion.
			uint retVal = CPage_GetWidth(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal uint GetHeight()
		{
			idrs_exception localIdrsException = new idrs_exception();
			uint retVal = CPage_GetHeight(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal uint GetResolution()
		{
			idrs_exception localIdrsException = new idrs_exception();
			uint retVal = CPage_GetResolution(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			return retVal;
		}
		internal CPageContent GetPageContent()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = CPage_GetPageContent(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// Page content follows the same wrap-then-check sequence, so a page without content
			// returns null.
			CPageContent result = new CPageContent(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetPageContent(CPageContent argPageContent)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null content object is sent as IntPtr.Zero.
			CPage_SetPageContent(m_classPointer, argPageContent == null ? IntPtr.Zero : argPageContent.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal void SetWorkImage(CImage argImage)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// The work image setter maps null to IntPtr.Zero like the source image setter.
			CPage_SetWorkImage(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal CImage GetWorkImage()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = CPage_GetWorkImage(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The work image may be null. The temporary wrapper is disposed in that case.
			CImage result = new CImage(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal void SetBackgroundImage(CImage argBackgroundImage)
		{
			idrs_exception localIdrsException = new idrs_exception();
			// A null background image is sent as IntPtr.Zero.
			CPage_SetBackgroundImage(m_classPointer, argBackgroundImage == null ? IntPtr.Zero : argBackgroundImage.GetPointer(), ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
		}
		internal CImage GetBackgroundImage()
		{
			idrs_exception localIdrsException = new idrs_exception();
			IntPtr pRetVal = CPage_GetBackgroundImage(m_classPointer, ref localIdrsException);
			if (localIdrsException.ErrorCode > 0)
			{
				throw new CIDRSException(localIdrsException);
			}
			// The background image is returned by the same sequence as the other image getters,
			// including the null case.
			CImage result = new CImage(pRetVal, true);
			if (IsNullObject(pRetVal) == 1)
			{
				result.Dispose();
				return null;
			}
			return result;
		}
		internal WGPage() { WrapperGlue.SetDllImportResolver(); }
		/// <summary>
		/// Frees the page only if Create built it. The pointer is zeroed after a successful
		/// destroy, so repeated Dispose calls are harmless.
		/// </summary>
		internal void Destroy() { if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) { idrs_exception exception = new idrs_exception(); CPage_Destroy(m_classPointer, ref exception); if (exception.ErrorCode > 0) { throw new CIDRSException(exception); } m_classPointer = IntPtr.Zero; } }
		public void Dispose() { Destroy(); GC.SuppressFinalize(this); }
		internal IntPtr GetPointer() { return m_classPointer; }
		internal void SetPointer(IntPtr ptr) { m_classPointer = ptr; m_isClassPointerFromCreate = false; }
	}
}
#pragma warning restore CA1401 // P/Invokes should not be visible
#pragma warning restore IDE1006 // Naming Styles
