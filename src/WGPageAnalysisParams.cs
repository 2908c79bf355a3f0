/*
 * Wraps a native page-analysis parameter object held by pointer and exposes its skew, dimension,
 * orientation and language settings as typed getters and setters. Every call follows one pattern:
 * a fresh idrs_exception is passed by ref to the native function, and a positive ErrorCode is
 * rethrown as CIDRSException. This object frees the native pointer only if it owns it, which
 * happens when the pointer came from Create or the constructor was given isFromCreate true.
 * Destroy disposes the cached array wrappers before the native object. The array getters cache
 * their wrapper, so repeated reads of an unchanged array return the same instance.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPageAnalysisParams : WrapperGlue, System.IDisposable
	{
		/// <summary>
		/// Wrapper cached by GetOrientations; it is kept across calls and disposed in Destroy when
		/// this object owns the native pointer.
		/// </summary>
		internal CIDRSObjArray<PageOrientation> m_objarrGetOrientations = null;

		/// <summary>
		/// Wrapper cached by GetAllowedLanguages; it follows the same lifetime as the orientations
		/// wrapper.
		/// </summary>
		internal CIDRSObjArray<Language> m_objarrGetAllowedLanguages = null;

		/// <summary>
		/// Releases a native array handle; the getters call it when they receive an array the
		/// cached wrapper already covers.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(System.IntPtr pargArray, ref idrs_exception pargException);

		
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysisParams_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_Destroy(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Int32 IsNullObject(System.IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern SkewDetection CPageAnalysisParams_GetSkewDetection(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetSkewDetection(System.IntPtr argCPageAnalysisParams, SkewDetection evSkewDetection, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern DimensionAdjust CPageAnalysisParams_GetDimensionAdjust(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetDimensionAdjust(System.IntPtr argCPageAnalysisParams, DimensionAdjust evDimensionAdjust, ref idrs_exception pargException);

		/// <summary>
		/// Flags cross the boundary as Int32: zero means false, any other value means true.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Int32 CPageAnalysisParams_GetDetectOrientation(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetDetectOrientation(System.IntPtr argCPageAnalysisParams, System.Int32 bDetectOrientation, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysisParams_GetOrientations(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetOrientations(System.IntPtr argCPageAnalysisParams, System.IntPtr argxOrientations, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Int32 CPageAnalysisParams_GetDetectLanguage(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetDetectLanguage(System.IntPtr argCPageAnalysisParams, System.Int32 bDetectLanguage, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysisParams_GetAllowedLanguages(System.IntPtr argCPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisParams_SetAllowedLanguages(System.IntPtr argCPageAnalysisParams, System.IntPtr xLanguages, ref idrs_exception pargException);


		/// <summary>
		/// Adopts an existing native pointer; isFromCreate decides whether Destroy will free it, so
		/// pass true only for a pointer this object should own.
		/// </summary>
		internal WGPageAnalysisParams(System.IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal System.IntPtr Create( )
		{
			idrs_exception ex = new idrs_exception();

			// Ownership is cleared before the call so that, if creation fails and throws below,
			// Destroy will not free whatever pointer was returned.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPageAnalysisParams_Create( ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Ownership is claimed only after the native call reported no error.
			m_isClassPointerFromCreate = true;
		  		  return m_classPointer;
		}
		

		
		internal SkewDetection GetSkewDetection()
		{
			idrs_exception ex = new idrs_exception();

			SkewDetection retVal = CPageAnalysisParams_GetSkewDetection( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  return retVal;
		}
		
		internal void SetSkewDetection( SkewDetection evSkewDetection )
		{
			idrs_exception ex = new idrs_exception();

			CPageAnalysisParams_SetSkewDetection( m_classPointer, evSkewDetection, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal DimensionAdjust GetDimensionAdjust()
		{
			idrs_exception ex = new idrs_exception();

			DimensionAdjust retVal = CPageAnalysisParams_GetDimensionAdjust( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  return retVal;
		}
		
		internal void SetDimensionAdjust( DimensionAdjust evDimensionAdjust )
		{
			idrs_exception ex = new idrs_exception();

			CPageAnalysisParams_SetDimensionAdjust( m_classPointer, evDimensionAdjust, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal System.Boolean GetDetectOrientation()
		{
			idrs_exception ex = new idrs_exception();

			System.Int32 retVal = CPageAnalysisParams_GetDetectOrientation( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  // Any nonzero value reads as true, so 1 and -1 both give true.
		  		  return (retVal!=0);
		}
		
		internal void SetDetectOrientation( System.Boolean bDetectOrientation )
		{
			idrs_exception ex = new idrs_exception();

			// The bool is converted to 1 or 0 because the native side takes an Int32 flag.
			CPageAnalysisParams_SetDetectOrientation( m_classPointer, ( (bDetectOrientation==true)?(1):(0) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal CIDRSObjArray<PageOrientation> GetOrientations()
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysisParams_GetOrientations( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// First read: wrap the returned array handle and keep the wrapper for later calls.
			if (m_objarrGetOrientations == null)
			{
				m_objarrGetOrientations = new CIDRSObjArray<PageOrientation>(indirect_retVal, true);
			}
			else if (m_objarrGetOrientations.IsArrayPtrDifferent(indirect_retVal))
			{
				// The native side returned a different array, so a new wrapper replaces the cached
				// one.
				m_objarrGetOrientations = new CIDRSObjArray<PageOrientation>(indirect_retVal, true);
			}
			else
			{
				// This is the same array the cached wrapper already holds, so the extra handle
				// from this call is released and the cached wrapper is returned; callers see one
				// instance while the array is unchanged.
				ArrayInterface_Destroy(indirect_retVal, ref ex);

				if (ex.ErrorCode > 0)
				{
					throw new CIDRSException( ex );
				}
			}

			return m_objarrGetOrientations;
		}
		
		internal void SetOrientations( CIDRSObjArray<PageOrientation> argxOrientations )
		{
			idrs_exception ex = new idrs_exception();

			// argxOrientations must not be null, because GetPointer is called on it before the
			// native call.
			CPageAnalysisParams_SetOrientations( m_classPointer, argxOrientations.GetPointer(), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal System.Boolean GetDetectLanguage()
		{
			idrs_exception ex = new idrs_exception();

			System.Int32 retVal = CPageAnalysisParams_GetDetectLanguage( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  return (retVal!=0);
		}
		
		internal void SetDetectLanguage( System.Boolean bDetectLanguage )
		{
			idrs_exception ex = new idrs_exception();

			CPageAnalysisParams_SetDetectLanguage( m_classPointer, ( (bDetectLanguage==true)?(1):(0) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal CIDRSObjArray<Language> GetAllowedLanguages()
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysisParams_GetAllowedLanguages( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Same caching scheme as GetOrientations: wrap on first read, rewrap when the pointer
			// differs, otherwise release the duplicate handle.
			if (m_objarrGetAllowedLanguages == null)
			{
				m_objarrGetAllowedLanguages = new CIDRSObjArray<Language>(indirect_retVal, true);
			}
			else if (m_objarrGetAllowedLanguages.IsArrayPtrDifferent(indirect_retVal))
			{
				m_objarrGetAllowedLanguages = new CIDRSObjArray<Language>(indirect_retVal, true);
			}
			else
			{
				ArrayInterface_Destroy(indirect_retVal, ref ex);

				if (ex.ErrorCode > 0)
				{
					throw new CIDRSException( ex );
				}
			}

			return m_objarrGetAllowedLanguages;
		}
		
		internal void SetAllowedLanguages( CIDRSObjArray<Language> xLanguages )
		{
			idrs_exception ex = new idrs_exception();

			// xLanguages must not be null, because GetPointer is called on it before the native
			// call.
			CPageAnalysisParams_SetAllowedLanguages( m_classPointer, xLanguages.GetPointer(), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		/// <summary>
		/// Creates a wrapper without setting a pointer; Create or SetPointer must run before any
		/// getter or setter, since they all pass m_classPointer to native code.
		/// </summary>
		internal WGPageAnalysisParams()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Only an owned, non-zero pointer is freed; a borrowed pointer, or a second call after
			// a successful Destroy, does nothing.
			if ( m_isClassPointerFromCreate && (m_classPointer != System.IntPtr.Zero) )
			{
				// Cached array wrappers are disposed before the native object they came from is
				// destroyed.
				if (m_objarrGetOrientations != null)
				{
					m_objarrGetOrientations.Dispose();
				}
				if (m_objarrGetAllowedLanguages != null)
				{
					m_objarrGetAllowedLanguages.Dispose();
				}
			idrs_exception ex = new idrs_exception();

			
			CPageAnalysisParams_Destroy( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// The pointer is zeroed only after a successful native destroy, which turns repeat
			// calls into no-ops; if the destroy throws, the pointer stays set.
			m_classPointer = System.IntPtr.Zero;
			}

		}

		public void Dispose()
		{
			Destroy();
			// Tells the runtime that no finalizer needs to run for this object after an explicit
			// dispose.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Hides the inherited GetPointer and returns the raw native pointer without changing
		/// ownership.
		/// </summary>
		internal new System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(System.IntPtr ptr)
		{
			// Adopts ptr as borrowed: ownership is cleared so Destroy never frees it, and any
			// pointer held before is simply overwritten.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
