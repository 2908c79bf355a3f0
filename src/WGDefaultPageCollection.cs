/*
 * Wraps a native page collection from idrsc16.dll, reached through the inherited m_classPointer
 * field. Create ties it to a CIDRS engine together with a blocking flag; pages are then read and
 * replaced by index with GetAt and SetAt, appended with AddTail, and marked processed one index at
 * a time, while a single ready-to-close flag and a storage-options object apply to the whole
 * collection. Booleans cross to the native side as Int32 1 or 0 and come back as nonzero or zero.
 * Getters that return native objects wrap the pointer first, then use IsNullObject to turn an
 * empty result into a C# null. Errors come back through a per-call idrs_exception and are thrown
 * as CIDRSException when ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDefaultPageCollection : WrapperGlue, IDisposable
    {
        #region DllImports
        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDefaultPageCollection_Create(IntPtr argIDRS, Int32 bBlocking, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_Destroy(IntPtr argCDefaultPageCollection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_GetType", CallingConvention = CallingConvention.Cdecl)]
        private static extern PageCollectionType CDefaultPageCollection_GetType(IntPtr argCDefaultPageCollection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_GetAt", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDefaultPageCollection_GetAt(IntPtr argCDefaultPageCollection, UInt32 uiPageIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_SetAt", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_SetAt(IntPtr argCDefaultPageCollection, UInt32 uiPageIndex, IntPtr argPage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_AddTail", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_AddTail(IntPtr argCDefaultPageCollection, IntPtr argPage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_SetPageProcessed", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_SetPageProcessed(IntPtr argCDefaultPageCollection, UInt32 uiPageIndex, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_GetPageProcessed", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CDefaultPageCollection_GetPageProcessed(IntPtr argCDefaultPageCollection, UInt32 uiPageIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_SetStorageOptions", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_SetStorageOptions(IntPtr argCDefaultPageCollection, IntPtr argStorageOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_GetStorageOptions", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDefaultPageCollection_GetStorageOptions(IntPtr argCDefaultPageCollection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_SetReadyToClose", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDefaultPageCollection_SetReadyToClose(IntPtr argCDefaultPageCollection, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDefaultPageCollection_GetReadyToClose", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CDefaultPageCollection_GetReadyToClose(IntPtr argCDefaultPageCollection, ref idrs_exception pargException);
        #endregion

        #region Constructors
        /// <param name="ptr">CDefaultPageCollection ptr</param>
        /// <param name="isFromCreate">Will be true if IntPtr is from Create function, else false</param>
        internal WGDefaultPageCollection(IntPtr ptr, bool isFromCreate = false)
        {
            // Runs before the pointer is stored, so this instance has called it before any import
            // above is used.
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CIDRS argIDRS, bool bBlocking)
        {
            idrs_exception exception = new idrs_exception();
            // Cleared before the native call; if creation fails and throws, the wrapper stays
            // marked as not owning the returned pointer, so Destroy will not free it.
            m_isClassPointerFromCreate = false;
            // The blocking flag becomes Int32 1 or 0, and a null CIDRS becomes IntPtr.Zero, which
            // the native side accepts or rejects through ErrorCode.
            m_classPointer = CDefaultPageCollection_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), bBlocking ? 1 : 0, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <returns>PageCollectionType</returns>
        internal PageCollectionType GetType()
        {
            idrs_exception exception = new idrs_exception();
            // This parameterless GetType hides object.GetType only when called through a
            // WGDefaultPageCollection reference; through an object reference the inherited method
            // runs and returns the CLR type instead of a PageCollectionType.
            PageCollectionType returnValue = CDefaultPageCollection_GetType(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return returnValue;
        }


        internal CPage GetAt(UInt32 uiPageIndex)
        {
            idrs_exception exception = new idrs_exception();
            // The index is passed as given with no bounds check here; an index the native
            // collection rejects shows up as a positive ErrorCode and is thrown below.
            IntPtr returnValue = CDefaultPageCollection_GetAt(m_classPointer, uiPageIndex, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // The wrapper is built with isFromCreate true before the null test; when IsNullObject
            // returns 1 it is disposed at once and null is returned, so callers get null for an
            // empty slot rather than a wrapper around an empty native object.
            CPage returnWrapper = new CPage(returnValue, true);
            if (IsNullObject(returnValue) == 1)
            {
                returnWrapper.Dispose();
                return null;
            }
            return returnWrapper;
        }

        internal void SetAt(UInt32 uiPageIndex, CPage argPage)
        {
            idrs_exception exception = new idrs_exception();
            // A null page is sent as IntPtr.Zero; this method does not change the ownership flag
            // held by the CPage wrapper passed in.
            CDefaultPageCollection_SetAt(m_classPointer, uiPageIndex, argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal void AddTail(CPage argPage)
        {
            idrs_exception exception = new idrs_exception();
            // Appends after the last page; as in SetAt, a null page becomes IntPtr.Zero and the
            // native side decides whether that is an error.
            CDefaultPageCollection_AddTail(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal void SetPageProcessed(UInt32 uiPageIndex, Boolean bValue)
        {
            idrs_exception exception = new idrs_exception();
            // The flag is stored per page index and goes over as 1 or 0; GetPageProcessed with the
            // same index reads it back.
            CDefaultPageCollection_SetPageProcessed(m_classPointer, uiPageIndex, bValue ? 1 : 0, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal Boolean GetPageProcessed(UInt32 uiPageIndex)
        {
            idrs_exception exception = new idrs_exception();
            Int32 iReturnValue = CDefaultPageCollection_GetPageProcessed(m_classPointer, uiPageIndex, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // Any nonzero result counts as true, so a native return of 2 gives true, and only 0
            // gives false.
            if (iReturnValue != 0)
                return true;
            return false;
        }

        internal void SetStorageOptions(CPageCollectionStorageOptions argStorageOptions)
        {
            idrs_exception exception = new idrs_exception();
            // A null options object is sent as IntPtr.Zero, leaving the native side to decide what
            // an absent options object means.
            CDefaultPageCollection_SetStorageOptions(m_classPointer, argStorageOptions == null ? IntPtr.Zero : argStorageOptions.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal CPageCollectionStorageOptions GetStorageOptions()
        {
            idrs_exception exception = new idrs_exception();
            IntPtr returnValue = CDefaultPageCollection_GetStorageOptions(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // Same wrap-then-check pattern as GetAt: a native empty object is disposed here and
            // reported to the caller as null.
            CPageCollectionStorageOptions returnWrapper = new CPageCollectionStorageOptions(returnValue, true);
            if (IsNullObject(returnValue) == 1)
            {
                returnWrapper.Dispose();
                return null;
            }
            return returnWrapper;
        }

        internal void SetReadyToClose(Boolean bValue)
        {
            idrs_exception exception = new idrs_exception();
            // A single collection-wide flag sent as 1 or 0; GetReadyToClose reads it back.
            CDefaultPageCollection_SetReadyToClose(m_classPointer, bValue ? 1 : 0, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal Boolean GetReadyToClose()
        {
            idrs_exception exception = new idrs_exception();
            Int32 iReturnValue = CDefaultPageCollection_GetReadyToClose(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // As in GetPageProcessed, any nonzero value maps to true and zero to false.
            if (iReturnValue != 0)
                return true;
            return false;
        }

        internal WGDefaultPageCollection()
        {
            // Sets no pointer; Create or SetPointer must supply one, because every other method
            // passes m_classPointer to the native side as it stands.
            SetDllImportResolver();
        }

        #endregion
        #region Destructors

        internal void Destroy()
        {
            // Only a self-created, non-zero pointer is freed; success zeroes it so Dispose after
            // Destroy does nothing, while a native error throws before the reset and leaves the
            // pointer set.
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
            {
                idrs_exception exception = new idrs_exception();

                CDefaultPageCollection_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
                m_classPointer = IntPtr.Zero;
            }
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            this.Destroy();
            // Reached only if Destroy did not throw; it asks the runtime not to finalize this
            // object.
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Public Methods

        /// <returns>Returns CDefaultPageCollection ptr</returns>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            // The adopted pointer is marked as not owned, so Destroy will never free it; the
            // object held before this call is not freed either.
            m_isClassPointerFromCreate = false;
        }
        #endregion
    }
}
