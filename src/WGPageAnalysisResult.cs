/*
 * Wraps a native page-analysis result object and reads its detected page orientation, orientation
 * confidence, skew data and language candidates. Each getter passes a fresh idrs_exception to the
 * native call and throws CIDRSException when ErrorCode is positive. The language list is cached in
 * a wrapper that Destroy disposes before freeing the owned native object. A static helper turns
 * skew data into an angle without needing an instance.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPageAnalysisResult : WrapperGlue, System.IDisposable
	{
		/// <summary>
		/// Cached wrapper for GetLanguages; it is replaced when the native array pointer changes
		/// and disposed in Destroy for owned objects.
		/// </summary>
		internal CIDRSObjArray<CLanguageCandidate> m_objarrGetLanguages = null;

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ArrayInterface_Destroy(System.IntPtr pargArray, ref idrs_exception pargException);

		
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysisResult_Create(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysisResult_Destroy(System.IntPtr argCPageAnalysisResult, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Int32 IsNullObject(System.IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern PageOrientation CPageAnalysisResult_GetPageOrientation(System.IntPtr argCPageAnalysisResult, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern SkewInfo CPageAnalysisResult_GetSkew(System.IntPtr argCPageAnalysisResult, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysisResult_GetLanguages(System.IntPtr argCPageAnalysisResult, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.UInt32 CPageAnalysisResult_GetPageOrientationConfidence(System.IntPtr argCPageAnalysisResult, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Double CPageAnalysisResult_ComputeSkewAngle(ref SkewInfo stSkewInfo, ref idrs_exception pargException);


		/// <summary>
		/// Adopts an existing native pointer; only when isFromCreate is true will Destroy free it.
		/// </summary>
		internal WGPageAnalysisResult(System.IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal System.IntPtr Create( )
		{
			idrs_exception ex = new idrs_exception();

			// Ownership is cleared before the call and set only after success, so a failed create
			// never leaves this object owning the returned pointer.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPageAnalysisResult_Create( ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			m_isClassPointerFromCreate = true;
		  		  return m_classPointer;
		}
		

		
		internal PageOrientation GetPageOrientation()
		{
			idrs_exception ex = new idrs_exception();

			PageOrientation retVal = CPageAnalysisResult_GetPageOrientation( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  return retVal;
		}
		
		internal CSkewInfo GetSkew()
		{
			idrs_exception ex = new idrs_exception();

			SkewInfo retVal = CPageAnalysisResult_GetSkew( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  // The native SkewInfo struct is wrapped in a new CSkewInfo on every call, so
		  		  // each call returns a separate object.
		  		  return new CSkewInfo(retVal);
		}
		
		internal CIDRSObjArray<CLanguageCandidate> GetLanguages()
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysisResult_GetLanguages( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Same caching as the parameter getters: wrap on first read, rewrap when the returned
			// pointer differs, otherwise release the duplicate handle and return the cached
			// wrapper.
			if (m_objarrGetLanguages == null)
			{
				m_objarrGetLanguages = new CIDRSObjArray<CLanguageCandidate>(indirect_retVal, true);
			}
			else if (m_objarrGetLanguages.IsArrayPtrDifferent(indirect_retVal))
			{
				m_objarrGetLanguages = new CIDRSObjArray<CLanguageCandidate>(indirect_retVal, true);
			}
			else
			{
				ArrayInterface_Destroy(indirect_retVal, ref ex);

				if (ex.ErrorCode > 0)
				{
					throw new CIDRSException( ex );
				}
			}

			return m_objarrGetLanguages;
		}
		
		internal System.UInt32 GetPageOrientationConfidence()
		{
			idrs_exception ex = new idrs_exception();

			System.UInt32 retVal = CPageAnalysisResult_GetPageOrientationConfidence( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  return retVal;
		}
		
		internal static System.Double ComputeSkewAngle( CSkewInfo stSkewInfo )
		{
			// The method is static, so it calls SetDllImportResolver itself instead of relying on
			// a constructor.
			WGPageAnalysisResult.SetDllImportResolver();

			idrs_exception ex = new idrs_exception();

			// The managed CSkewInfo is copied into a native SkewInfo struct, which is passed by
			// ref.
			SkewInfo _stSkewInfo = new SkewInfo(stSkewInfo);
			
			System.Double retVal = CPageAnalysisResult_ComputeSkewAngle( ref _stSkewInfo, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Any changes the native call made to the struct are copied back, so this call may
			// modify the caller's CSkewInfo as well as return the angle.
			stSkewInfo.Update(_stSkewInfo);
			
		  		  return retVal;
		}
		
		/// <summary>
		/// Creates a wrapper without setting a pointer; Create or SetPointer must run before any
		/// instance getter.
		/// </summary>
		internal WGPageAnalysisResult()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// Frees only an owned, non-zero pointer; the language wrapper is disposed first, and
			// the pointer is zeroed only after a successful native destroy.
			if ( m_isClassPointerFromCreate && (m_classPointer != System.IntPtr.Zero) )
			{
				if (m_objarrGetLanguages != null)
				{
					m_objarrGetLanguages.Dispose();
				}
			idrs_exception ex = new idrs_exception();

			
			CPageAnalysisResult_Destroy( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			m_classPointer = System.IntPtr.Zero;
			}

		}

		public void Dispose()
		{
			Destroy();
			System.GC.SuppressFinalize(this);
		}

		internal new System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(System.IntPtr ptr)
		{
			// Adopts ptr as borrowed, so Destroy will never free it; any pointer held before is
			// just overwritten.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
