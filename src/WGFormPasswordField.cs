/*
 * Wraps a native password form field reached through a raw pointer, and forwards its value,
 * default value, maximum length, bounding box and alternate name to Cdecl exports in idrsc16.dll.
 * Each call passes a fresh idrs_exception and throws CIDRSException when its ErrorCode is above
 * zero. Strings cross the boundary in WGidrs_string wrappers that each method disposes before it
 * returns or throws. Destroy frees the native object only when this wrapper created it through
 * Create or received it with isFromCreate set to true.
 */
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// The native pointer and its ownership flag are inherited members, m_classPointer and
    /// m_isClassPointerFromCreate, and are set by the constructors, Create and SetPointer.
    /// </summary>
    class WGFormPasswordField : WrapperGlue, System.IDisposable
    {
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormPasswordField_Create( ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_Destroy( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern int IsNullObject( System.IntPtr argCObjPtr );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormPasswordField_GetValue( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormPasswordField_GetDefaultValue( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        /// <summary>
        /// The maximum length crosses as an unsigned int and is returned to callers unchanged.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern uint CFormPasswordField_GetMaxLength( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern IDRS_RECT CFormPasswordField_GetBoundingBox( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormPasswordField_GetAlternateName( System.IntPtr argCFormPasswordField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_SetValue( System.IntPtr argCFormPasswordField, System.IntPtr argValue, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_SetDefaultValue( System.IntPtr argCFormPasswordField, System.IntPtr argValue, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_SetMaxLength( System.IntPtr argCFormPasswordField, uint argMaxLength, ref idrs_exception pargException );

        /// <summary>
        /// The rectangle is passed by reference, so SetBoundingBox can copy what the native side
        /// leaves in the struct back into the caller's object.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_SetBoundingBox( System.IntPtr argCFormPasswordField, ref IDRS_RECT stBoundingBox, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormPasswordField_SetAlternateName( System.IntPtr argCFormPasswordField, System.IntPtr strAlternateName, ref idrs_exception pargException );

        /// <summary>
        /// Adopts an existing native pointer. With isFromCreate left at false, the wrapper does not
        /// own the object and Destroy returns without freeing it.
        /// </summary>
        internal WGFormPasswordField( System.IntPtr ptr, bool isFromCreate = false )
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal System.IntPtr Create()
        {
            idrs_exception l_pargException = new idrs_exception();
            // The ownership flag is cleared before the native call so that, if creation fails and
            // throws, Destroy will not free the pointer that was stored.
            m_isClassPointerFromCreate = false;
            m_classPointer = CFormPasswordField_Create( ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Ownership is recorded only after the error check has passed.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal string GetValue()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr resultPtr = CFormPasswordField_GetValue( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Wraps the returned native string, reads it into a managed string with GetBuffer, and
            // disposes the wrapper as the using block exits.
            using ( WGidrs_string argCIDRSStrResult = new WGidrs_string( resultPtr, true ) )
            {
                return argCIDRSStrResult.GetBuffer();
            }
        }

        internal string GetDefaultValue()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr resultPtr = CFormPasswordField_GetDefaultValue( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Handles the default value the same way as GetValue: wrap, read, then dispose on
            // exit.
            using ( WGidrs_string argCIDRSStrResult = new WGidrs_string( resultPtr, true ) )
            {
                return argCIDRSStrResult.GetBuffer();
            }
        }

        internal uint GetMaxLength()
        {
            idrs_exception l_pargException = new idrs_exception();
            uint result = CFormPasswordField_GetMaxLength( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // The value is returned exactly as the native call gave it, with no range check here.
            return result;
        }

        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception l_pargException = new idrs_exception();
            IDRS_RECT result = CFormPasswordField_GetBoundingBox( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Each call builds a new CIDRSRect from the struct, so changing the returned object
            // does not change the field.
            return new CIDRSRect( result );
        }

        internal string GetAlternateName()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr resultPtr = CFormPasswordField_GetAlternateName( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Handles the alternate name the same way as GetValue: wrap, read, then dispose on
            // exit.
            using ( WGidrs_string argCIDRSStrResult = new WGidrs_string( resultPtr, true ) )
            {
                return argCIDRSStrResult.GetBuffer();
            }
        }

        internal void SetValue( string argValue )
        {
            idrs_exception l_pargException = new idrs_exception();
            // The temporary native copy of the value lives only for the call and is released when
            // the using block ends.
            using ( WGidrs_string l_argValue = new WGidrs_string( argValue ) )
            {
                CFormPasswordField_SetValue( m_classPointer, l_argValue.GetPointer(), ref l_pargException );
            }
            // The error is checked only after the temporary string has been disposed, so throwing
            // does not skip that release.
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetDefaultValue( string argValue )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Follows the same order as SetValue: the native string is released before the error
            // is checked.
            using ( WGidrs_string l_argValue = new WGidrs_string( argValue ) )
            {
                CFormPasswordField_SetDefaultValue( m_classPointer, l_argValue.GetPointer(), ref l_pargException );
            }
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetMaxLength( uint argMaxLength )
        {
            idrs_exception l_pargException = new idrs_exception();
            // The uint is passed through unchanged, so any range rule is applied by the native
            // side.
            CFormPasswordField_SetMaxLength( m_classPointer, argMaxLength, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetBoundingBox( CIDRSRect stBoundingBox )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Converts the managed rectangle into the struct that the native call takes by
            // reference.
            IDRS_RECT l_stBoundingBox = new IDRS_RECT( stBoundingBox );
            CFormPasswordField_SetBoundingBox( m_classPointer, ref l_stBoundingBox, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Runs only after a successful call. It copies the struct back into the caller's
            // rectangle; on error, the caller's object is left unchanged.
            stBoundingBox.Update( l_stBoundingBox );
        }

        internal void SetAlternateName( string strAlternateName )
        {
            idrs_exception l_pargException = new idrs_exception();
            // The native string is released when the using block ends, before the error check that
            // follows.
            using ( WGidrs_string l_strAlternateName = new WGidrs_string( strAlternateName ) )
            {
                CFormPasswordField_SetAlternateName( m_classPointer, l_strAlternateName.GetPointer(), ref l_pargException );
            }
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        /// <summary>
        /// Registers the import resolver only and sets no pointer; Create or SetPointer supplies
        /// one.
        /// </summary>
        internal WGFormPasswordField()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Returns without doing anything when this wrapper does not own the pointer or the
            // pointer has already been cleared, so repeated calls are harmless.
            if ( !m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero ) return;
            idrs_exception l_pargException = new idrs_exception();
            CFormPasswordField_Destroy( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 ) throw new CIDRSException( l_pargException );
            // The pointer is cleared only after a successful native destroy; if that call reports
            // an error, the exception leaves the pointer set.
            m_classPointer = System.IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // Tells the garbage collector not to run a finalizer for this object once Destroy has
            // run.
            System.GC.SuppressFinalize( this );
        }

        internal System.IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Takes a different native pointer and marks it as not owned, so Destroy will not free it.
        /// </summary>
        internal void SetPointer( System.IntPtr ptr )
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
