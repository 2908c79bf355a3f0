/*
 * Wraps a native list-box form field reached through a raw pointer, and forwards each getter and
 * setter to a matching Cdecl export in idrsc16.dll. Every call passes a fresh idrs_exception by
 * reference and turns an ErrorCode above zero into a CIDRSException, so a code of zero or below
 * counts as success. The three item-list getters each keep a managed array wrapper in a field and
 * reuse it while IsArrayPtrDifferent reports no change. Destroy frees the native object only when
 * this wrapper owns it, and first disposes the cached array wrappers.
 */
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// The native pointer and its ownership flag, m_classPointer and m_isClassPointerFromCreate,
    /// are not declared here and are used as inherited members.
    /// </summary>
    class WGFormListBoxField : WrapperGlue, System.IDisposable
    {
        /// <summary>
        /// Cached wrapper returned by GetOptionItems; it is replaced when the native array pointer
        /// differs and is disposed in Destroy.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> m_objarrGetOptionItems;
        /// <summary>
        /// Cached wrapper returned by GetSelectedItems, kept under the same rules as
        /// m_objarrGetOptionItems.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> m_objarrGetSelectedItems;
        /// <summary>
        /// Cached wrapper returned by GetDefaultSelectedItems, kept under the same rules as
        /// m_objarrGetOptionItems.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> m_objarrGetDefaultSelectedItems;

        /// <summary>
        /// Releases an array handle; the item getters call it on the handle they just received when
        /// they keep their existing wrapper instead.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void ArrayInterface_Destroy( System.IntPtr pargArray, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormListBoxField_Create( ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_Destroy( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern int IsNullObject( System.IntPtr argCObjPtr );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormListBoxField_GetOptionItems( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormListBoxField_GetSelectedItems( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormListBoxField_GetDefaultSelectedItems( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern int CFormListBoxField_GetMultiSelect( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        /// <summary>
        /// The rectangle comes back by value as an IDRS_RECT struct and is copied into a CIDRSRect
        /// by GetBoundingBox.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern IDRS_RECT CFormListBoxField_GetBoundingBox( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern System.IntPtr CFormListBoxField_GetAlternateName( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_SetSelectedItem( System.IntPtr argCFormListBoxField, System.IntPtr argOptionItem, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_SetDefaultSelectedItem( System.IntPtr argCFormListBoxField, System.IntPtr argOptionItem, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_RemoveSelectedItem( System.IntPtr argCFormListBoxField, System.IntPtr argOptionItem, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_RemoveDefaultSelectedItem( System.IntPtr argCFormListBoxField, System.IntPtr argOptionItem, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_ResetSelectedItems( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_ResetDefaultSelectedItems( System.IntPtr argCFormListBoxField, ref idrs_exception pargException );

        /// <summary>
        /// The flag crosses as an int; SetMultiSelect sends 1 for true and 0 for false.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_SetMultiSelect( System.IntPtr argCFormListBoxField, int argValue, ref idrs_exception pargException );

        /// <summary>
        /// The rectangle is passed by reference, and SetBoundingBox copies the struct back into the
        /// caller's object after the call.
        /// </summary>
        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_SetBoundingBox( System.IntPtr argCFormListBoxField, ref IDRS_RECT stBoundingBox, ref idrs_exception pargException );

        [DllImport( "idrsc16.dll", CallingConvention = CallingConvention.Cdecl )]
        private static extern void CFormListBoxField_SetAlternateName( System.IntPtr argCFormListBoxField, System.IntPtr strAlternateName, ref idrs_exception pargException );

        /// <summary>
        /// Adopts an existing native pointer. With isFromCreate left at false, the wrapper does not
        /// own the object and Destroy returns without freeing it.
        /// </summary>
        internal WGFormListBoxField( System.IntPtr ptr, bool isFromCreate = false )
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal System.IntPtr Create()
        {
            idrs_exception l_pargException = new idrs_exception();
            // The ownership flag is cleared before the native call so that, if creation reports an
            // error and throws, Destroy will not try to free the pointer that was stored.
            m_isClassPointerFromCreate = false;
            m_classPointer = CFormListBoxField_Create( ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Ownership is recorded only after the error check has passed.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Fetches the option-item array and returns the cached wrapper. A new wrapper is built on
        /// the first call or when the native pointer differs; otherwise the existing one is
        /// returned, so repeated calls on an unchanged list give the same managed instance.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> GetOptionItems()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr argList = CFormListBoxField_GetOptionItems( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            if ( m_objarrGetOptionItems == null )
            {
                // First call: wrap the returned handle and keep it in the cache.
                m_objarrGetOptionItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else if ( m_objarrGetOptionItems.IsArrayPtrDifferent( argList ) )
            {
                // The native side returned a different array, so the cache now points at a new
                // wrapper built from it.
                m_objarrGetOptionItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else
            {
                // IsArrayPtrDifferent reported no change, so the returned handle is released and
                // the existing wrapper is kept. An error from this release still throws.
                ArrayInterface_Destroy( argList, ref l_pargException );
                if ( l_pargException.ErrorCode > 0 )
                {
                    throw new CIDRSException( l_pargException );
                }
            }
            return m_objarrGetOptionItems;

        }

        /// <summary>
        /// Uses the same caching scheme as GetOptionItems, applied to the selected-item array and
        /// m_objarrGetSelectedItems.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> GetSelectedItems()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr argList = CFormListBoxField_GetSelectedItems( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            if ( m_objarrGetSelectedItems == null )
            {
                m_objarrGetSelectedItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else if ( m_objarrGetSelectedItems.IsArrayPtrDifferent( argList ) )
            {
                m_objarrGetSelectedItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else
            {
                ArrayInterface_Destroy( argList, ref l_pargException );
                if ( l_pargException.ErrorCode > 0 )
                {
                    throw new CIDRSException( l_pargException );
                }
            }
            return m_objarrGetSelectedItems;

        }

        /// <summary>
        /// Uses the same caching scheme as GetOptionItems, applied to the default-selected array
        /// and m_objarrGetDefaultSelectedItems.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> GetDefaultSelectedItems()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr argList = CFormListBoxField_GetDefaultSelectedItems( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            if ( m_objarrGetDefaultSelectedItems == null )
            {
                m_objarrGetDefaultSelectedItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else if ( m_objarrGetDefaultSelectedItems.IsArrayPtrDifferent( argList ) )
            {
                m_objarrGetDefaultSelectedItems = new CIDRSObjArray<CFormFieldOptionItem>( argList, true );
            }
            else
            {
                ArrayInterface_Destroy( argList, ref l_pargException );
                if ( l_pargException.ErrorCode > 0 )
                {
                    throw new CIDRSException( l_pargException );
                }
            }
            return m_objarrGetDefaultSelectedItems;

        }

        internal bool GetMultiSelect()
        {
            idrs_exception l_pargException = new idrs_exception();
            int result = CFormListBoxField_GetMultiSelect( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Any nonzero native value counts as true; for example, 1 and 2 both give true, and
            // only 0 gives false.
            if ( result != 0 )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call copies the native struct into a new CIDRSRect, so changing the returned object
        /// does not change the field.
        /// </summary>
        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception l_pargException = new idrs_exception();
            IDRS_RECT result = CFormListBoxField_GetBoundingBox( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            return new CIDRSRect( result );
        }

        internal string GetAlternateName()
        {
            idrs_exception l_pargException = new idrs_exception();
            System.IntPtr resultPtr = CFormListBoxField_GetAlternateName( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // The returned native string is wrapped and then disposed by the using block after
            // GetBuffer has produced the managed string that is returned.
            using ( WGidrs_string argCIDRSStrResult = new WGidrs_string( resultPtr, true ) )
            {
                return argCIDRSStrResult.GetBuffer();
            }
        }

        internal void SetSelectedItem( CFormFieldOptionItem argOptionItem )
        {
            idrs_exception l_pargException = new idrs_exception();
            // A null item is sent as IntPtr.Zero, so no NullReferenceException is raised on the
            // managed side.
            CFormListBoxField_SetSelectedItem( m_classPointer, argOptionItem == null ? System.IntPtr.Zero : argOptionItem.GetPointer(), ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetDefaultSelectedItem( CFormFieldOptionItem argOptionItem )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Uses the same null-to-zero mapping as SetSelectedItem, applied to the default
            // selection.
            CFormListBoxField_SetDefaultSelectedItem( m_classPointer, argOptionItem == null ? System.IntPtr.Zero : argOptionItem.GetPointer(), ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void RemoveSelectedItem( CFormFieldOptionItem argOptionItem )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Uses the same null-to-zero mapping as SetSelectedItem.
            CFormListBoxField_RemoveSelectedItem( m_classPointer, argOptionItem == null ? System.IntPtr.Zero : argOptionItem.GetPointer(), ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void RemoveDefaultSelectedItem( CFormFieldOptionItem argOptionItem )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Uses the same null-to-zero mapping as SetSelectedItem, applied to the default
            // selection.
            CFormListBoxField_RemoveDefaultSelectedItem( m_classPointer, argOptionItem == null ? System.IntPtr.Zero : argOptionItem.GetPointer(), ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void ResetSelectedItems()
        {
            idrs_exception l_pargException = new idrs_exception();
            // This call leaves m_objarrGetSelectedItems alone; the next GetSelectedItems call
            // decides whether that wrapper is replaced.
            CFormListBoxField_ResetSelectedItems( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void ResetDefaultSelectedItems()
        {
            idrs_exception l_pargException = new idrs_exception();
            // This call leaves m_objarrGetDefaultSelectedItems alone; the next
            // GetDefaultSelectedItems call decides whether that wrapper is replaced.
            CFormListBoxField_ResetDefaultSelectedItems( m_classPointer, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetMultiSelect( bool argValue )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Maps true to 1 and false to 0 for the native int parameter.
            CFormListBoxField_SetMultiSelect( m_classPointer, argValue ? 1 : 0, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        internal void SetBoundingBox( CIDRSRect stBoundingBox )
        {
            idrs_exception l_pargException = new idrs_exception();
            // Converts the managed rectangle into the blittable struct that the native call takes
            // by reference.
            IDRS_RECT l_stBoundingBox = new IDRS_RECT( stBoundingBox );
            CFormListBoxField_SetBoundingBox( m_classPointer, ref l_stBoundingBox, ref l_pargException );
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
            // Runs only after a successful call. It copies the struct back into the caller's
            // rectangle, so any change the native side wrote becomes visible; on error, the
            // caller's object is left unchanged.
            stBoundingBox.Update( l_stBoundingBox );
        }

        internal void SetAlternateName( string strAlternateName )
        {
            idrs_exception l_pargException = new idrs_exception();
            // The temporary native string lives only for the call and is released when the using
            // block ends.
            using ( WGidrs_string l_strAlternateName = new WGidrs_string( strAlternateName ) )
            {
                CFormListBoxField_SetAlternateName( m_classPointer, l_strAlternateName.GetPointer(), ref l_pargException );
            }
            // The error is checked after the temporary string has been disposed, so throwing here
            // does not skip that release.
            if ( l_pargException.ErrorCode > 0 )
            {
                throw new CIDRSException( l_pargException );
            }
        }

        /// <summary>
        /// Registers the import resolver only and sets no pointer; Create or SetPointer supplies
        /// one.
        /// </summary>
        internal WGFormListBoxField()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Returns without doing anything when this wrapper does not own the pointer or the
            // pointer has already been cleared, so a second Destroy is a no-op.
            if ( !m_isClassPointerFromCreate || m_classPointer == System.IntPtr.Zero ) return;

            // The cached array wrappers are disposed before the field itself is destroyed.
            if ( m_objarrGetOptionItems != null ) m_objarrGetOptionItems.Dispose();
            if ( m_objarrGetSelectedItems != null ) m_objarrGetSelectedItems.Dispose();
            if ( m_objarrGetDefaultSelectedItems != null ) m_objarrGetDefaultSelectedItems.Dispose();

            idrs_exception l_pargException = new idrs_exception();
            CFormListBoxField_Destroy( m_classPointer, ref l_pargException );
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
        /// Takes a different native pointer and marks it as not owned, so Destroy will leave it
        /// alone.
        /// </summary>
        internal void SetPointer( System.IntPtr ptr )
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
