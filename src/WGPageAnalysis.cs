/*
 * Wraps a native page-analysis object from idrsc16.dll so managed code can create it, configure
 * its parameters and progress callback, and analyze an image or page. Each method passes the held
 * native pointer and an error struct to the native call, then throws CIDRSException when the
 * struct's ErrorCode is positive. Returned native pointers are wrapped in managed objects, and a
 * result the native side reports as a null object comes back as null. Destroy frees the native
 * object only when the ownership flag is set, which happens through a successful Create or the
 * constructor argument. The progress callback helper is held in a field until it is replaced or
 * destroyed.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	internal class WGPageAnalysis : WrapperGlue, System.IDisposable
	{
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_Create(System.IntPtr argIdrs, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_Create2(System.IntPtr argIdrs, System.IntPtr argPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysis_Destroy(System.IntPtr argCPageAnalysis, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.Int32 IsNullObject(System.IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_GetPageAnalysisParams(System.IntPtr argCPageAnalysis, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysis_SetPageAnalysisParams(System.IntPtr argCPageAnalysis, System.IntPtr argPageAnalysisParams, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_GetProgressCallback(System.IntPtr argCPageAnalysis, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CPageAnalysis_SetProgressCallback(System.IntPtr argCPageAnalysis, System.IntPtr argpProgressCallback, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_AnalyzePage(System.IntPtr argCPageAnalysis, System.IntPtr argImage, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CPageAnalysis_AnalyzePage2(System.IntPtr argCPageAnalysis, System.IntPtr argPage, System.Int32 bUpdatePage, ref idrs_exception pargException);


		/// <summary>
		/// isFromCreate decides whether Destroy will free ptr, so pass true only when this wrapper
		/// should release that native object.
		/// </summary>
		internal WGPageAnalysis(System.IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal System.IntPtr Create( CIDRS argIdrs )
		{
			idrs_exception ex = new idrs_exception();

			// The flag is cleared before the native call, so if creation throws, Destroy will not
			// try to free the pointer stored below.
			m_isClassPointerFromCreate = false;
			// A null argIdrs is passed as a zero pointer, and the native side decides how to
			// handle it.
			m_classPointer = CPageAnalysis_Create( ( (argIdrs == null) ? ( System.IntPtr.Zero ) : ( argIdrs.GetPointer() ) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Ownership is claimed only after the error check passes.
			m_isClassPointerFromCreate = true;
		  		  return m_classPointer;
		}
		
		internal System.IntPtr Create( CIDRS argIdrs, CPageAnalysisParams argPageAnalysisParams )
		{
			idrs_exception ex = new idrs_exception();

			m_isClassPointerFromCreate = false;
			// Either argument may be null and is then sent as a zero pointer.
			m_classPointer = CPageAnalysis_Create2( ( (argIdrs == null) ? ( System.IntPtr.Zero ) : ( argIdrs.GetPointer() ) ), ( (argPageAnalysisParams == null) ? ( System.IntPtr.Zero ) : ( argPageAnalysisParams.GetPointer() ) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			m_isClassPointerFromCreate = true;
		  		  return m_classPointer;
		}
		
		internal CPageAnalysisParams GetPageAnalysisParams()
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysis_GetPageAnalysisParams( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// The wrapper is built first and disposed again when IsNullObject returns 1, so the
			// caller gets null rather than a wrapper around an empty native object.
			CPageAnalysisParams retVal =  new CPageAnalysisParams( indirect_retVal, true );
			if (IsNullObject(indirect_retVal) == 1)
			{
				retVal.Dispose();
				retVal = null;
			}

			return retVal;
		}
		
		internal void SetPageAnalysisParams( CPageAnalysisParams argPageAnalysisParams )
		{
			idrs_exception ex = new idrs_exception();

			CPageAnalysis_SetPageAnalysisParams( m_classPointer, ( (argPageAnalysisParams == null) ? ( System.IntPtr.Zero ) : ( argPageAnalysisParams.GetPointer() ) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal IProgressPageProcessing GetProgressCallback()
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysis_GetProgressCallback( m_classPointer, ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		  		  // Each call builds a fresh wrapper with the flag false and does not check for a
		  		  // zero pointer.
		  		  return new WGProgressPageProcessingImplement( indirect_retVal, false );
		}
		
		internal void SetProgressCallback( IProgressPageProcessing argpProgressCallback )
		{
			// Any earlier helper is destroyed first, so at most one helper is held at a time.
			if (m_objProgressCallbackHelper != null)
			{
				m_objProgressCallbackHelper.Destroy();
				m_objProgressCallbackHelper = null;
			}

			// Keeping the helper in a field keeps the wrapped managed callback reachable while
			// native code may still call through its pointer.
			m_objProgressCallbackHelper = new WGProgressPageProcessingHelper( argpProgressCallback );

			idrs_exception ex = new idrs_exception();

			// If this native call fails, the new helper stays in the field and is released by the
			// next SetProgressCallback or Destroy.
			CPageAnalysis_SetProgressCallback( m_classPointer, m_objProgressCallbackHelper.GetPointer(), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

		}
		
		internal CPageAnalysisResult AnalyzePage( CImage argImage )
		{
			idrs_exception ex = new idrs_exception();

			System.IntPtr indirect_retVal = CPageAnalysis_AnalyzePage( m_classPointer, ( (argImage == null) ? ( System.IntPtr.Zero ) : ( argImage.GetPointer() ) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			// Uses the same null-object handling as GetPageAnalysisParams.
			CPageAnalysisResult retVal =  new CPageAnalysisResult( indirect_retVal, true );
			if (IsNullObject(indirect_retVal) == 1)
			{
				retVal.Dispose();
				retVal = null;
			}

			return retVal;
		}
		
		internal CPageAnalysisResult AnalyzePage( CPage argPage, bool bUpdatePage )
		{
			idrs_exception ex = new idrs_exception();

			// The bool is passed to the native Int32 parameter as 1 or 0.
			System.IntPtr indirect_retVal = CPageAnalysis_AnalyzePage2( m_classPointer, ( (argPage == null) ? ( System.IntPtr.Zero ) : ( argPage.GetPointer() ) ), ( (bUpdatePage==true)?(1):(0) ), ref ex );

			if ( ex.ErrorCode > 0 )
			{
				throw new CIDRSException( ex );
			}

			CPageAnalysisResult retVal =  new CPageAnalysisResult( indirect_retVal, true );
			if (IsNullObject(indirect_retVal) == 1)
			{
				retVal.Dispose();
				retVal = null;
			}

			return retVal;
		}
		
		/// <summary>
		/// Leaves the pointer and ownership flag at their defaults until Create or SetPointer is
		/// called.
		/// </summary>
		internal WGPageAnalysis()
		{
			SetDllImportResolver();
		}

		internal void Destroy()
		{
			// The callback helper is released whether or not this wrapper owns the native object.
			if (m_objProgressCallbackHelper != null)
			{
				m_objProgressCallbackHelper.Dispose();
				m_objProgressCallbackHelper = null;
			}

			// When the native destroy reports an error, the exception is thrown before the pointer
			// is zeroed. When it succeeds, zeroing the pointer makes a second Destroy skip this
			// block.
			if ( m_isClassPointerFromCreate && (m_classPointer != System.IntPtr.Zero) )
			{
			idrs_exception ex = new idrs_exception();

			
			CPageAnalysis_Destroy( m_classPointer, ref ex );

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
			// The native object has already been released, so finalization is suppressed.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Hides the base GetPointer and returns the pointer this wrapper holds.
		/// </summary>
		internal new System.IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(System.IntPtr ptr)
		{
			m_classPointer = ptr;
			// A pointer set here is treated as not owned, so Destroy will not free it.
			m_isClassPointerFromCreate = false;
		}

        private WGProgressPageProcessingHelper m_objProgressCallbackHelper = null;
	}
}
