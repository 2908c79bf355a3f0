/*
 * Wraps a native form action, which has a type fixed at Create and a list of follow-on actions.
 * GetNextFormActions asks native code for the list on every call and keeps one managed
 * CIDRSObjArray cache. It replaces the cache when the returned array pointer differs, and
 * otherwise destroys the newly returned native array. SetNextFormActions hands an array's pointer
 * to native code, and Destroy disposes the cached array before it frees an owned action. Every
 * native call rethrows a positive ErrorCode as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFormAction : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cache for the last array returned by GetNextFormActions; it is disposed in Destroy only
        /// when this wrapper owns the action.
        /// </summary>
        internal CIDRSObjArray<CFormAction> m_objarrGetNextFormActions;

        #region Imported methods

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormAction_Create(FormActionType argFormActionType, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormAction_Destroy(IntPtr argCFormAction, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern FormActionType CFormAction_GetFormActionType(IntPtr argCFormAction, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormAction_GetNextFormActions(IntPtr argCFormAction, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormAction_SetNextFormActions(IntPtr argCFormAction, IntPtr argNextFormActions, ref idrs_exception pargException);

        #endregion

        #region Overloaded Constructors

        internal WGFormAction(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        #endregion

        #region Interface methods

        internal IntPtr Create(FormActionType argFormActionType)
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared before the native call, so a failed create leaves an unowned handle that
            // Destroy ignores.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = WGFormAction.CFormAction_Create(argFormActionType, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }

        internal FormActionType GetFormActionType()
        {
            idrs_exception pargException = new idrs_exception();

            FormActionType result = WGFormAction.CFormAction_GetFormActionType(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return result;
        }

        /// <summary>
        /// Each call returns the cached managed array, which is built or replaced from the native
        /// pointer as needed.
        /// </summary>
        internal CIDRSObjArray<CFormAction> GetNextFormActions()
        {
            idrs_exception pargException = new idrs_exception();

            IntPtr newPtr_argNextFormActions = WGFormAction.CFormAction_GetNextFormActions(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // On the first call there is no cache, so the returned array is wrapped with the flag
            // true.
            if (this.m_objarrGetNextFormActions == null)
            {
                this.m_objarrGetNextFormActions = new CIDRSObjArray<CFormAction>(newPtr_argNextFormActions, true);
            }
            else if (this.m_objarrGetNextFormActions.IsArrayPtrDifferent(newPtr_argNextFormActions))
            {
                this.m_objarrGetNextFormActions = new CIDRSObjArray<CFormAction>(newPtr_argNextFormActions, true);
            }
            else
            {
                // When the new pointer matches the cached array, the extra native array handle is
                // destroyed and the existing cache is returned.
                WGFormAction.ArrayInterface_Destroy(newPtr_argNextFormActions, ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
            return this.m_objarrGetNextFormActions;
        }

        /// <summary>
        /// A null argument throws NullReferenceException before any native call is made; the cache
        /// used by GetNextFormActions is left unchanged.
        /// </summary>
        internal void SetNextFormActions(CIDRSObjArray<CFormAction> argNextFormActions)
        {
            idrs_exception pargException = new idrs_exception();

            WGFormAction.CFormAction_SetNextFormActions(this.m_classPointer, argNextFormActions.GetPointer(), ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        #endregion

        #region Dispose

        internal WGFormAction()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Unowned or already released actions skip both the cache disposal and the native
            // destroy.
            if (!this.m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            {
                return;
            }
            // The cached array is disposed before the native action is destroyed.
            if (this.m_objarrGetNextFormActions != null)
            {
                this.m_objarrGetNextFormActions.Dispose();
            }
            idrs_exception pargException = new idrs_exception();

            WGFormAction.CFormAction_Destroy(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Cleared only after the native destroy succeeds, so repeated Dispose calls return
            // early.
            this.m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            // Adopts the pointer as not owned, so Destroy will neither dispose the cache nor free
            // this pointer.
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }
}
