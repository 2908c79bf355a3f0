/*
 * Wraps a native DOCX output-parameters handle that is created from a PageLayout value. It exposes
 * that layout plus get and set access to the handle's JPEG compression and page size option
 * objects. Each native call fills an idrs_exception, and a positive ErrorCode is rethrown as
 * CIDRSException. Destroy frees the handle only when Create produced it; pointers from the
 * constructor or SetPointer are treated as borrowed.
 */
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	// Class WGDocxOutputParams
	internal class WGDocxOutputParams : WrapperGlue, IDisposable
	{
		// Exported from CWrapper
		#region CDocxOutputParams_Create
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocxOutputParams_Create( PageLayout evPageLayout, ref idrs_exception pargException);
		#endregion
		
		#region CDocxOutputParams_Destroy
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocxOutputParams_Destroy( IntPtr argCDocxOutputParams, ref idrs_exception pargException);
		#endregion

		#region IsNullObject
		/// <summary>
		/// The option getters use this to detect a native null object, which it reports as 1.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern Int32 IsNullObject( IntPtr argCObjPtr );
		#endregion

		#region CDocxOutputParams_GetPageLayout
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern PageLayout CDocxOutputParams_GetPageLayout( IntPtr argCDocxOutputParams, ref idrs_exception pargException);
		#endregion

		#region CDocxOutputParams_GetJpegCompressionOptions
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocxOutputParams_GetJpegCompressionOptions( IntPtr argCDocxOutputParams, ref idrs_exception pargException);
		#endregion

		#region CDocxOutputParams_SetJpegCompressionOptions
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocxOutputParams_SetJpegCompressionOptions( IntPtr argCDocxOutputParams,  IntPtr argJpegCompressionOptions, ref idrs_exception pargException);
		#endregion

		#region CDocxOutputParams_GetPageSizeOptions
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocxOutputParams_GetPageSizeOptions( IntPtr argCDocxOutputParams, ref idrs_exception pargException);
		#endregion

		#region CDocxOutputParams_SetPageSizeOptions
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocxOutputParams_SetPageSizeOptions( IntPtr argCDocxOutputParams,  IntPtr argPageSizeOptions, ref idrs_exception pargException);
		#endregion

		// Constructors
		#region WGDocxOutputParams (IntPtr, bool)
		internal WGDocxOutputParams( IntPtr ptr, bool isFromCreate = false )
		{
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			// The default false marks the pointer as borrowed, so Destroy leaves it to its owner.
			m_isClassPointerFromCreate = isFromCreate;				
		}
		#endregion

		// Exported methods
		#region Create (PageLayout)
		internal IntPtr Create( PageLayout evPageLayout )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// The flag is reset before the call so a failed create never leaves the wrapper owning
			// the returned pointer.
			m_isClassPointerFromCreate = false;
			
			m_classPointer = CDocxOutputParams_Create(evPageLayout, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			
			// Ownership is claimed only after the error check passes.
			m_isClassPointerFromCreate = true;
			return	m_classPointer;
		}
		#endregion

		#region GetPageLayout
		/// <summary>
		/// The layout is fixed when the object is created; this class offers no setter for it.
		/// </summary>
		internal PageLayout GetPageLayout(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			PageLayout	result	=  CDocxOutputParams_GetPageLayout(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			return result;
		}
		#endregion

		#region GetJpegCompressionOptions
		internal CJpegCompressionOptions GetJpegCompressionOptions(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			IntPtr	ptr	=  CDocxOutputParams_GetJpegCompressionOptions(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// The pointer is wrapped with true as the second argument, then the wrapper is
			// disposed and replaced by null when IsNullObject returns 1. Callers therefore never
			// receive a wrapper around a null object.
			CJpegCompressionOptions	jpegCompressionOptions	= new CJpegCompressionOptions(ptr, true);
			if( IsNullObject( ptr ) == 1 )
			{
				jpegCompressionOptions.Dispose( );
				return	null;
			}
			return	jpegCompressionOptions;
		}
		#endregion

		#region SetJpegCompressionOptions
		internal void SetJpegCompressionOptions( CJpegCompressionOptions argJpegCompressionOptions )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// A null argument goes to native code as IntPtr.Zero.
			CDocxOutputParams_SetJpegCompressionOptions(m_classPointer, argJpegCompressionOptions == null ? IntPtr.Zero : argJpegCompressionOptions.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		#region GetPageSizeOptions
		internal CPageSizeOptions GetPageSizeOptions(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			IntPtr	ptr	=  CDocxOutputParams_GetPageSizeOptions(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// Uses the same wrap-then-check order as GetJpegCompressionOptions.
			CPageSizeOptions	pageSizeOptions	= new CPageSizeOptions(ptr, true);
			if( IsNullObject( ptr ) == 1 )
			{
				pageSizeOptions.Dispose( );
				return	null;
			}
			return	pageSizeOptions;
		}
		#endregion

		#region SetPageSizeOptions
		internal void SetPageSizeOptions( CPageSizeOptions argPageSizeOptions )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// As with the JPEG setter, null is sent as IntPtr.Zero.
			CDocxOutputParams_SetPageSizeOptions(m_classPointer, argPageSizeOptions == null ? IntPtr.Zero : argPageSizeOptions.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		// Destructors
		#region WGDocxOutputParams ()
		internal WGDocxOutputParams() {
			// No handle is stored here, so Create or SetPointer must supply one.
			WrapperGlue.SetDllImportResolver();

		}
		#endregion
		
		#region Destroy ()
		internal void Destroy()
		{
			// Borrowed or already released handles return here, so repeated Destroy calls after a
			// success do nothing.
			if( !m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero )
				return;
			
			idrs_exception exception;
			exception	= new idrs_exception();
			
			CDocxOutputParams_Destroy(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// The pointer is cleared only once the native destroy succeeds.
			m_classPointer = IntPtr.Zero;
			
		}
		#endregion
		
		// Dispose methods
		#region public void Dispose()
		public void Dispose(){
			// Finalization is suppressed only after Destroy completes without throwing.
			this.Destroy();
			GC.SuppressFinalize(this);
		}
		#endregion
		
		// Get methods
		#region GetPointer()
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}
		#endregion
		
		#region SetPointer( ptr )
		internal void SetPointer(IntPtr ptr)
		{
			// The adopted pointer becomes borrowed, and Destroy will not free it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
		#endregion

	};

}
