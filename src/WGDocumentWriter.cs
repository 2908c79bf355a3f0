/*
 * Wraps a native document writer handle from idrsc16.dll so managed code can configure it and save
 * a CDocument, a native page array or a managed CPage[] to a file path, a System.IO.Stream or an
 * IStreamFactory. Each call passes a fresh idrs_exception by reference, and a positive ErrorCode
 * after the call is rethrown as CIDRSException. The Save variants also return the native
 * IDRS_ERROR value. The native handle lives in m_classPointer, and Destroy frees it only when
 * Create produced it; pointers adopted through the constructor or SetPointer are left alone.
 * Managed callbacks for progress, font data and the image plugin are wrapped in helper objects,
 * which are held in fields until they are replaced or Destroy runs.
 */
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	// Class WGDocumentWriter
	internal class WGDocumentWriter : WrapperGlue, IDisposable
	{
		// Callback helpers
		private WGProgressDocumentWritingHelper m_objProgressHelper;
		/// <summary>
		/// The font-data helper here and the progress helper above wrap managed callbacks for
		/// native use. Each stays referenced in its field until it is replaced by its setter or
		/// released in Destroy.
		/// </summary>
		private WGFontDataProviderCallbackHelper m_objFontProviderCallbackHelper;
		/// <summary>
		/// Only the Create overload that takes an image plugin sets this field, and a second such
		/// Create destroys the previous helper first.
		/// </summary>
		private WGBaseImagePluginHelper m_objImagePluginHelper;

		// Exported from CWrapper
		#region CDocumentWriter_Create
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocumentWriter_Create( IntPtr argIDRS, ref idrs_exception pargException);
		#endregion
		
		#region CDocumentWriter_Create2
        /// <summary>
        /// This create variant also receives the native pointer of the image plugin helper.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocumentWriter_Create2( IntPtr argIDRS, IntPtr argImagePlugin, ref idrs_exception pargException);
		#endregion
		
		#region CDocumentWriter_Destroy
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocumentWriter_Destroy( IntPtr argCDocumentWriter, ref idrs_exception pargException);
		#endregion

		#region IsNullObject
		/// <summary>
		/// Returns 1 when the given native pointer denotes a null object; GetOutputParams uses it
		/// to turn an empty result into a C# null.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern Int32 IsNullObject( IntPtr argCObjPtr );
		#endregion

		#region CDocumentWriter_Save
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save( IntPtr argCDocumentWriter,  IntPtr strOutputFilePath,  IntPtr argDocument, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save2
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save2( IntPtr argCDocumentWriter,  IntPtr argOutputStream,  IntPtr argDocument, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save3
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save3( IntPtr argCDocumentWriter,  IntPtr strOutputFilePath,  IntPtr argPageArray, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save4
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save4( IntPtr argCDocumentWriter,  IntPtr argOutputStream,  IntPtr argPageArray, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save5
        /// <summary>
        /// The page-buffer overloads pass a plain array of raw page pointers plus its length
        /// instead of a native array object.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save5( IntPtr argCDocumentWriter,  IntPtr strOutputFilePath,  IntPtr[] xargPageBuffer,  UInt32 uiPageCount, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save6
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save6( IntPtr argCDocumentWriter,  IntPtr argOutputStream,  IntPtr[] xargPageBuffer,  UInt32 uiPageCount, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save7
        /// <summary>
        /// Save7 to Save9 hand the native side a stream factory helper in place of a single path or
        /// stream.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save7( IntPtr argCDocumentWriter,  IntPtr argStreamFactory,  IntPtr argDocument, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save8
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save8( IntPtr argCDocumentWriter,  IntPtr argStreamFactory,  IntPtr argPageArray, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_Save9
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_ERROR CDocumentWriter_Save9( IntPtr argCDocumentWriter,  IntPtr argStreamFactory,  IntPtr[] xargPageBuffer,  UInt32 uiPageCount, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_SetOutputParams
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocumentWriter_SetOutputParams( IntPtr argCDocumentWriter,  IntPtr argOutputParams, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_GetOutputParams
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocumentWriter_GetOutputParams( IntPtr argCDocumentWriter, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_GetFontDataProvider
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocumentWriter_GetFontDataProvider( IntPtr argCDocumentWriter, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_SetFontDataProvider
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocumentWriter_SetFontDataProvider( IntPtr argCDocumentWriter,  IntPtr argpFontProviderCallback, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_SetDocumentMaxMemoryConsumption
        /// <summary>
        /// The memory limit passes straight through as an unsigned 64-bit value, with no range
        /// check in this wrapper.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocumentWriter_SetDocumentMaxMemoryConsumption( IntPtr argCDocumentWriter,  UInt64 uiMaxMemoryConsumption, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_GetDocumentMaxMemoryConsumption
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UInt64 CDocumentWriter_GetDocumentMaxMemoryConsumption( IntPtr argCDocumentWriter, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_SetOutputProgressCallback
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CDocumentWriter_SetOutputProgressCallback( IntPtr argCDocumentWriter,  IntPtr argpProgress, ref idrs_exception pargException);
		#endregion

		#region CDocumentWriter_GetOutputProgressCallback
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CDocumentWriter_GetOutputProgressCallback( IntPtr argCDocumentWriter, ref idrs_exception pargException);
		#endregion

		// Constructors
		#region WGDocumentWriter (IntPtr, bool)
		internal WGDocumentWriter( IntPtr ptr, bool isFromCreate = false )
		{
			// Both constructors call this before any pointer is stored.
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			// With the default false the pointer is treated as borrowed, so Destroy never passes
			// it to CDocumentWriter_Destroy.
			m_isClassPointerFromCreate = isFromCreate;				
		}
		#endregion

		// Exported methods
		#region Create (CIDRS)
		internal IntPtr Create( CIDRS argIDRS )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// The flag is cleared before the native call so that, if creation throws, Destroy will
			// not try to free whatever pointer was stored.
			m_isClassPointerFromCreate = false;
			
			m_classPointer = CDocumentWriter_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref exception);
			// A positive ErrorCode in the filled exception struct means the native call failed,
			// and CIDRSException carries that struct to managed code.
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			
			// The wrapper takes ownership of the handle only after the create succeeds.
			m_isClassPointerFromCreate = true;
			return	m_classPointer;
		}
		#endregion

		#region Create (CIDRS, IBaseImagePlugin)
		/// <summary>
		/// The plugin helper is replaced before the native create, so if the create fails the new
		/// helper still stays in the field until Destroy.
		/// </summary>
		internal IntPtr Create( CIDRS argIDRS, IBaseImagePlugin argImagePlugin )
		{
			if( m_objImagePluginHelper != null )
			{
				m_objImagePluginHelper.Destroy();
				m_objImagePluginHelper = null;
			}

			// CDocumentWriter_Create2 receives this helper's native pointer, and the field keeps
			// the helper referenced while the writer exists.
			m_objImagePluginHelper = new WGBaseImagePluginHelper(argImagePlugin);

			idrs_exception exception;
			exception	= new idrs_exception();
			
			m_isClassPointerFromCreate = false;
			
			m_classPointer = CDocumentWriter_Create2(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), m_objImagePluginHelper.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			
			m_isClassPointerFromCreate = true;
			return	m_classPointer;
		}
		#endregion

		#region Save (string, CDocument)
		/// <summary>
		/// Errors arrive in two ways: a reported exception is thrown, and otherwise the native
		/// IDRS_ERROR result is returned unchanged for the caller to inspect. A null document is
		/// sent as IntPtr.Zero.
		/// </summary>
		internal IDRS_ERROR Save( string strOutputFilePath, CDocument argDocument )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// The path is converted into a native string wrapper whose pointer is valid only
			// inside this using block, so the native save must finish before the wrapper is
			// disposed.
			using( WGidrs_string ns = new WGidrs_string(strOutputFilePath) )
			{
				IDRS_ERROR	result	=  CDocumentWriter_Save(m_classPointer, ns.GetPointer(), argDocument == null ? IntPtr.Zero : argDocument.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				return result;
			}
		}
		#endregion

		#region Save (Stream, CDocument)
		/// <summary>
		/// The managed stream is wrapped in a byte stream helper whose pointer goes to the native
		/// writer, and the helper is disposed when the using block ends, whether the call returns
		/// or throws.
		/// </summary>
		internal IDRS_ERROR Save( System.IO.Stream argOutputStream, CDocument argDocument )
		{
			using( WGByteStreamHelper bsh = new WGByteStreamHelper(argOutputStream) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IDRS_ERROR	result	=  CDocumentWriter_Save2(m_classPointer, bsh.GetPointer(), argDocument == null ? IntPtr.Zero : argDocument.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				// This keeps the helper reachable until the native call has returned, because only
				// its raw pointer was passed across.
				GC.KeepAlive(bsh);
				return result;
			}
		}
		#endregion

		#region Save (string, CIDRSObjArray<CPage>)
		/// <summary>
		/// Unlike the document overloads, this one dereferences the page array without a null
		/// check, so a null argPageArray throws NullReferenceException before any native call.
		/// </summary>
		internal IDRS_ERROR Save( string strOutputFilePath, CIDRSObjArray< CPage > argPageArray )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			using( WGidrs_string ns = new WGidrs_string(strOutputFilePath) )
			{
				IDRS_ERROR	result	=  CDocumentWriter_Save3(m_classPointer, ns.GetPointer(), argPageArray.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				return result;
			}
		}
		#endregion

		#region Save (Stream, CIDRSObjArray<CPage>)
		internal IDRS_ERROR Save( System.IO.Stream argOutputStream, CIDRSObjArray< CPage > argPageArray )
		{
			using( WGByteStreamHelper bsh = new WGByteStreamHelper(argOutputStream) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IDRS_ERROR	result	=  CDocumentWriter_Save4(m_classPointer, bsh.GetPointer(), argPageArray.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				GC.KeepAlive(bsh);
				return result;
			}
		}
		#endregion

		#region Save (string, CPage[])
		/// <summary>
		/// Builds a pointer array that parallels the managed pages. For example, three pages give
		/// three IntPtr entries and a count of 3. A null buffer or a null element throws before the
		/// native call, and an empty buffer sends a zero-length array with count 0.
		/// </summary>
		internal IDRS_ERROR Save( string strOutputFilePath, CPage[] xargPageBuffer )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			using( WGidrs_string ns = new WGidrs_string(strOutputFilePath) )
			{
				IntPtr[] xPagePointers = new IntPtr[xargPageBuffer.Length];
				for (int i = 0; i < xargPageBuffer.Length; i++)
				{
                    xPagePointers[i] = xargPageBuffer[i].GetPointer();
				}
				
				// The managed length is cast to UInt32 for the native count parameter.
				IDRS_ERROR	result	=  CDocumentWriter_Save5(m_classPointer, ns.GetPointer(), xPagePointers, (UInt32)xargPageBuffer.Length, ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				return result;
			}
		}
		#endregion

		#region Save (Stream, CPage[])
		/// <summary>
		/// Uses the same page-pointer marshalling as the path overload, but output goes through a
		/// byte stream helper.
		/// </summary>
		internal IDRS_ERROR Save( System.IO.Stream argOutputStream, CPage[] xargPageBuffer )
		{
			using( WGByteStreamHelper bsh = new WGByteStreamHelper(argOutputStream) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IntPtr[] xPagePointers = new IntPtr[xargPageBuffer.Length];
				for (int i = 0; i < xargPageBuffer.Length; i++)
				{
                    xPagePointers[i] = xargPageBuffer[i].GetPointer();
				}
				
				IDRS_ERROR	result	=  CDocumentWriter_Save6(m_classPointer, bsh.GetPointer(), xPagePointers, (UInt32)xargPageBuffer.Length, ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				GC.KeepAlive(bsh);
				return result;
			}
		}
		#endregion

		#region Save (IStreamFactory, CDocument)
		/// <summary>
		/// The stream factory is wrapped in a helper for the duration of the save, and the helper
		/// is disposed when the call returns or throws.
		/// </summary>
		internal IDRS_ERROR Save( IStreamFactory argStreamFactory, CDocument argDocument )
		{
			using( WGStreamFactoryHelper sfh = new WGStreamFactoryHelper(argStreamFactory) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IDRS_ERROR	result	=  CDocumentWriter_Save7(m_classPointer, sfh.GetPointer(), argDocument == null ? IntPtr.Zero : argDocument.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				GC.KeepAlive(sfh);
				return result;
			}
		}
		#endregion

		#region Save (IStreamFactory, CIDRSObjArray<CPage>)
		internal IDRS_ERROR Save( IStreamFactory argStreamFactory, CIDRSObjArray< CPage > argPageArray )
		{
			using( WGStreamFactoryHelper sfh = new WGStreamFactoryHelper(argStreamFactory) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IDRS_ERROR	result	=  CDocumentWriter_Save8(m_classPointer, sfh.GetPointer(), argPageArray.GetPointer(), ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				GC.KeepAlive(sfh);
				return result;
			}
		}
		#endregion

		#region Save (IStreamFactory, CPage[])
		/// <summary>
		/// The helper is created before the page pointers are collected, so a null buffer or
		/// element throws inside the using block and the helper is still disposed.
		/// </summary>
		internal IDRS_ERROR Save( IStreamFactory argStreamFactory, CPage[] xargPageBuffer )
		{
			using( WGStreamFactoryHelper sfh = new WGStreamFactoryHelper(argStreamFactory) )
			{
				idrs_exception exception;
				exception	= new idrs_exception();
				
				IntPtr[] xPagePointers = new IntPtr[xargPageBuffer.Length];
				for (int i = 0; i < xargPageBuffer.Length; i++)
				{
                    xPagePointers[i] = xargPageBuffer[i].GetPointer();
				}
				
				IDRS_ERROR	result	=  CDocumentWriter_Save9(m_classPointer, sfh.GetPointer(), xPagePointers, (UInt32)xargPageBuffer.Length, ref exception);
				if( exception.ErrorCode > 0 )
				{
					throw new CIDRSException(exception);
				}
				GC.KeepAlive(sfh);
				return result;
			}
		}
		#endregion

		#region SetOutputParams
		internal void SetOutputParams( COutputParams argOutputParams )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			// A null argument is sent to native code as IntPtr.Zero.
			CDocumentWriter_SetOutputParams(m_classPointer, argOutputParams == null ? IntPtr.Zero : argOutputParams.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		#region GetOutputParams
		internal COutputParams GetOutputParams(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			IntPtr	ptr	=  CDocumentWriter_GetOutputParams(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// The native pointer is wrapped first and checked afterwards. When IsNullObject
			// reports 1, the new wrapper is disposed and null is returned, so callers get either a
			// wrapper around a real object or null.
			COutputParams	outputParams	= new COutputParams(ptr, true);
			if( IsNullObject( ptr ) == 1 )
			{
				outputParams.Dispose( );
				return	null;
			}
			return	outputParams;
		}
		#endregion

		#region GetFontDataProvider
		internal IFontDataProviderCallback GetFontDataProvider(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			IntPtr	ptr	=  CDocumentWriter_GetFontDataProvider(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// There is no null check here. Every call returns a new wrapper built with false
			// around whatever pointer came back, not the object that was given to
			// SetFontDataProvider.
			return	new WGFontDataProviderCallbackImplement(ptr, false);
		}
		#endregion

		#region SetFontDataProvider
		internal void SetFontDataProvider( IFontDataProviderCallback argpFontProviderCallback )
		{
			// The previous helper is destroyed before the replacement is built, so only one font
			// provider helper is held at a time.
			if( m_objFontProviderCallbackHelper != null )
			{
				m_objFontProviderCallbackHelper.Destroy();
				m_objFontProviderCallbackHelper = null;
			}

			m_objFontProviderCallbackHelper = new WGFontDataProviderCallbackHelper(argpFontProviderCallback);

			idrs_exception exception;
			exception	= new idrs_exception();
			
			// If this native call fails, the new helper stays in the field and Destroy releases it
			// later.
			CDocumentWriter_SetFontDataProvider(m_classPointer, m_objFontProviderCallbackHelper.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		#region SetDocumentMaxMemoryConsumption
		internal void SetDocumentMaxMemoryConsumption( UInt64 uiMaxMemoryConsumption )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			CDocumentWriter_SetDocumentMaxMemoryConsumption(m_classPointer, uiMaxMemoryConsumption, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		#region GetDocumentMaxMemoryConsumption
		internal UInt64 GetDocumentMaxMemoryConsumption(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			UInt64	uiRes	=  CDocumentWriter_GetDocumentMaxMemoryConsumption(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			return uiRes;
		}
		#endregion

		#region SetOutputProgressCallback
		/// <summary>
		/// Follows the same replace-then-register order as SetFontDataProvider, here for the
		/// progress callback.
		/// </summary>
		internal void SetOutputProgressCallback( IProgressDocumentWriting argpProgress )
		{
			if( m_objProgressHelper != null )
			{
				m_objProgressHelper.Destroy();
				m_objProgressHelper = null;
			}

			m_objProgressHelper = new WGProgressDocumentWritingHelper(argpProgress);

			idrs_exception exception;
			exception	= new idrs_exception();
			
			CDocumentWriter_SetOutputProgressCallback(m_classPointer, m_objProgressHelper.GetPointer(), ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
		}
		#endregion

		#region GetOutputProgressCallback
		internal IProgressDocumentWriting GetOutputProgressCallback(  )
		{
			idrs_exception exception;
			exception	= new idrs_exception();
			
			IntPtr	ptr	=  CDocumentWriter_GetOutputProgressCallback(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// Returns a new wrapper on every call and never null, whatever ptr holds.
			return	new WGProgressDocumentWritingImplement(ptr, false);
		}
		#endregion

		// Destructors
		#region WGDocumentWriter ()
		internal WGDocumentWriter() {
			// Only the resolver is set up and no handle is stored, so Create or SetPointer has to
			// supply one before the other methods are used.
			WrapperGlue.SetDllImportResolver();

		}
		#endregion
		
		#region Destroy ()
		internal void Destroy()
		{
			// The callback helpers are disposed first and regardless of ownership, so they are
			// released even when the writer handle is borrowed.
			if( m_objFontProviderCallbackHelper != null )
			{
				m_objFontProviderCallbackHelper.Dispose();
				m_objFontProviderCallbackHelper = null;
			}

			if( m_objImagePluginHelper != null )
			{
				m_objImagePluginHelper.Dispose();
				m_objImagePluginHelper = null;
			}

			if( m_objProgressHelper != null )
			{
				m_objProgressHelper.Dispose();
				m_objProgressHelper = null;
			}

			// Borrowed or already freed handles stop here, which also makes a second Destroy do
			// nothing after a successful one.
			if( !m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero )
				return;
			
			idrs_exception exception;
			exception	= new idrs_exception();
			
			CDocumentWriter_Destroy(m_classPointer, ref exception);
			if( exception.ErrorCode > 0 )
			{
				throw new CIDRSException(exception);
			}
			// The pointer is zeroed only after a successful destroy; if the native call throws, it
			// is kept.
			m_classPointer = IntPtr.Zero;
			
		}
		#endregion
		
		// Dispose methods
		#region public void Dispose()
		public void Dispose(){
			// SuppressFinalize is reached only if Destroy did not throw.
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
			m_classPointer = ptr;
			// The adopted pointer is marked as borrowed, so Destroy will not free it; the earlier
			// value of m_classPointer is simply overwritten.
			m_isClassPointerFromCreate = false;
		}
		#endregion

	};

}
