/*
 * Wraps a native page-content object held by pointer in m_classPointer. Each getter and setter
 * forwards to a Cdecl export, and any positive ErrorCode in the returned idrs_exception becomes a
 * CIDRSException. Create or Create(int,int,int) allocates the native object and marks it owned,
 * while the pointer constructor and SetPointer adopt an existing pointer, owned only when the
 * constructor's flag says so. The three array getters each cache one wrapper in an m_objarr field
 * and either adopt or destroy each new handle. Destroy, run from Dispose, disposes those cached
 * wrappers first and then destroys the native object, but only for an owned, non-zero pointer.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable CA1401 // P/Invokes should not be visible
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1401 // P/Invokes should not be visible
#pragma warning disable CA2101 // Specify marshaling for P/Invoke string arguments
#pragma warning disable CA1838 // Avoid 'StringBuilder' parameters for P/Invokes

namespace IDRSNET
{
    /// <summary>
    /// Keeps no state of its own beyond the three cached array wrappers declared near Dispose; the
    /// pointer and ownership flag it uses are not declared in this class.
    /// </summary>
    internal class WGPageContent : WrapperGlue, IDisposable
    {
        #region Free function references
        /// <summary>
        /// Frees an array handle that an array getter returned when the cached wrapper already
        /// covers that array; see GetSections.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_Create(ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_Create2(int iPageWidth, int iPageHeight, int iPageResolution, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_Destroy(IntPtr argCPageContent, ref idrs_exception pargException);
        /// <summary>
        /// GetPageStyle and GetMetadata treat a return of exactly 1 as a null native object.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int IsNullObject(IntPtr argCObjPtr);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageContent_GetPageWidth(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageContent_GetPageHeight(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageContent_GetPageResolution(IntPtr argCPageContent, ref idrs_exception pargException);
        /// <summary>
        /// Returns the margins as a struct by value, which GetPageMargins copies into a
        /// CMarginInfo.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern MarginInfo CPageContent_GetPageMargins(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern Language CPageContent_GetPageMainLanguage(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_GetSections(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_GetGraphicShapes(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_QueryPageZones(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageWidth(IntPtr argCPageContent, int iPageWidth, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageHeight(IntPtr argCPageContent, int iPageHeight, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageResolution(IntPtr argCPageContent, int iPageResolution, ref idrs_exception pargException);
        /// <summary>
        /// Takes the margins by reference, so SetPageMargins can copy back whatever the native side
        /// leaves in the struct.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageMargins(IntPtr argCPageContent, ref MarginInfo stPageMargins, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageMainLanguage(IntPtr argCPageContent, Language evPageLanguage, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetSections(IntPtr argCPageContent, IntPtr argSections, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetGraphicShapes(IntPtr argCPageContent, IntPtr argShapes, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_GetPageStyle(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetPageStyle(IntPtr argCPageContent, IntPtr argPageStyle, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageContent_GetMetadata(IntPtr argCPageContent, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_SetMetadata(IntPtr argCPageContent, IntPtr argPageMetadata, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageContent_Clear(IntPtr argCPageContent, ref idrs_exception pargException);
        #endregion

        /// <summary>
        /// Adopts an existing native pointer; with isFromCreate left at its default of false,
        /// Destroy will not free that object.
        /// </summary>
        internal WGPageContent(IntPtr ptr, bool isFromCreate = false)
        {
            // Both constructors make this call before any native import is used.
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception idrs_exception = new idrs_exception();
            // Ownership is cleared before the call so that, if creation fails and throws, Destroy
            // will not try to free whatever pointer was stored.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageContent_Create(ref idrs_exception);
            // Only a positive ErrorCode counts as failure; zero and negative codes pass through as
            // success.
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Ownership is set only after creation succeeded, so a later Destroy frees this
            // object.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Follows the same ownership steps as Create, but the native object starts with the given
        /// width, height and resolution.
        /// </summary>
        internal IntPtr Create(int iPageWidth, int iPageHeight, int iPageResolution)
        {
            idrs_exception idrs_exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageContent_Create2(iPageWidth, iPageHeight, iPageResolution, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Returns the width exactly as the native side reports it, with no conversion on this
        /// side.
        /// </summary>
        internal int GetPageWidth()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageContent_GetPageWidth(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        internal int GetPageHeight()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageContent_GetPageHeight(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        internal int GetPageResolution()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageContent_GetPageResolution(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        /// <summary>
        /// The returned CMarginInfo is built from a copy of the native struct, so changing it
        /// affects the page only once it is passed to SetPageMargins.
        /// </summary>
        internal CMarginInfo GetPageMargins()
        {
            idrs_exception idrs_exception = new idrs_exception();
            var result = CPageContent_GetPageMargins(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return new CMarginInfo(result);
        }

        internal Language GetPageMainLanguage()
        {
            idrs_exception idrs_exception = new idrs_exception();
            Language result = CPageContent_GetPageMainLanguage(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        /// <summary>
        /// Returns the same cached wrapper across calls for as long as the native side hands back
        /// the same array, so every caller shares one object.
        /// </summary>
        internal CIDRSObjArray<CPageSection> GetSections()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr result = CPageContent_GetSections(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // On the first call, the new handle is wrapped and kept in m_objarrGetSections.
            if (m_objarrGetSections == null)
            {
                m_objarrGetSections = new CIDRSObjArray<CPageSection>(result, true);
            }
            else if (m_objarrGetSections.IsArrayPtrDifferent(result))
            {
                // The native side returned a different array, so a new wrapper takes the place of
                // the cached one.
                m_objarrGetSections = new CIDRSObjArray<CPageSection>(result, true);
            }
            else
            {
                // This handle points to the array already wrapped, so it is destroyed and the
                // cached wrapper is returned. Each handle from the getter is therefore either
                // adopted or freed: two calls in a row wrap the first handle and destroy the
                // second.
                ArrayInterface_Destroy(result, ref idrs_exception);
                if (idrs_exception.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception);
                }
            }

            return m_objarrGetSections;
        }

        /// <summary>
        /// Uses the same caching rule as GetSections, with m_objarrGetGraphicShapes as the cache.
        /// </summary>
        internal CIDRSObjArray<CPageGraphicShape> GetGraphicShapes()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr result = CPageContent_GetGraphicShapes(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            if (m_objarrGetGraphicShapes == null)
            {
                m_objarrGetGraphicShapes = new CIDRSObjArray<CPageGraphicShape>(result, true);
            }
            else if (m_objarrGetGraphicShapes.IsArrayPtrDifferent(result))
            {
                m_objarrGetGraphicShapes = new CIDRSObjArray<CPageGraphicShape>(result, true);
            }
            else
            {
                ArrayInterface_Destroy(result, ref idrs_exception);
                if (idrs_exception.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception);
                }
            }

            return m_objarrGetGraphicShapes;
        }

        /// <summary>
        /// Uses the same caching rule as GetSections, with m_objarrQueryPageZones as the cache, so
        /// the returned wrapper is shared between calls.
        /// </summary>
        internal CIDRSObjArray<CPageZone> QueryPageZones()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr result = CPageContent_QueryPageZones(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            if (m_objarrQueryPageZones == null)
            {
                m_objarrQueryPageZones = new CIDRSObjArray<CPageZone>(result, true);
            }
            else if (m_objarrQueryPageZones.IsArrayPtrDifferent(result))
            {
                m_objarrQueryPageZones = new CIDRSObjArray<CPageZone>(result, true);
            }
            else
            {
                ArrayInterface_Destroy(result, ref idrs_exception);
                if (idrs_exception.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception);
                }
            }

            return m_objarrQueryPageZones;
        }

        /// <summary>
        /// No check is made on this side; a value the native side rejects with a positive ErrorCode
        /// surfaces as a CIDRSException.
        /// </summary>
        internal void SetPageWidth(int iPageWidth)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetPageWidth(m_classPointer, iPageWidth, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        internal void SetPageHeight(int iPageHeight)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetPageHeight(m_classPointer, iPageHeight, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        internal void SetPageResolution(int iPageResolution)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetPageResolution(m_classPointer, iPageResolution, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Converts the margins into the interop struct, lets the native side read and possibly
        /// change it, then writes the struct back into the caller's object.
        /// </summary>
        internal void SetPageMargins(CMarginInfo stPageMargins)
        {
            idrs_exception idrs_exception = new idrs_exception();
            var margin = new MarginInfo(stPageMargins);
            CPageContent_SetPageMargins(m_classPointer, ref margin, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Runs only after a successful call; on error this method leaves the caller's
            // CMarginInfo as it was.
            stPageMargins.Update(margin);
        }

        internal void SetPageMainLanguage(Language evPageLanguage)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetPageMainLanguage(m_classPointer, evPageLanguage, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Unlike SetPageStyle, a null argSections is not mapped to IntPtr.Zero: calling GetPointer
        /// on null throws NullReferenceException before the native call.
        /// </summary>
        internal void SetSections(CIDRSObjArray<CPageSection> argSections)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetSections(m_classPointer, argSections.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Same rule as SetSections: a null argShapes throws before the native call.
        /// </summary>
        internal void SetGraphicShapes(CIDRSObjArray<CPageGraphicShape> argShapes)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_SetGraphicShapes(m_classPointer, argShapes.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Returns null rather than a wrapper when the native side reports a null style object.
        /// </summary>
        internal CPageStyle GetPageStyle()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr intPtr = CPageContent_GetPageStyle(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // The wrapper is built before the null test, so on the null path it is disposed at
            // once instead of being handed out.
            CPageStyle pageStyle = new CPageStyle(intPtr, true);
            if (IsNullObject(intPtr) == 1)
            {
                pageStyle.Dispose();
                return null;
            }

            return pageStyle;
        }

        internal void SetPageStyle(CPageStyle argPageStyle)
        {
            idrs_exception idrs_exception = new idrs_exception();
            // A null style is sent to the native side as IntPtr.Zero.
            CPageContent_SetPageStyle(m_classPointer, argPageStyle == null ? IntPtr.Zero : argPageStyle.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Same null handling as GetPageStyle: a null native metadata object gives null.
        /// </summary>
        internal CPageMetadata GetMetadata()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr intPtr = CPageContent_GetMetadata(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            CPageMetadata pageMetadata = new CPageMetadata(intPtr, true);
            if (IsNullObject(intPtr) == 1)
            {
                pageMetadata.Dispose();
                return null;
            }

            return pageMetadata;
        }

        internal void SetMetadata(CPageMetadata argPageMetadata)
        {
            idrs_exception idrs_exception = new idrs_exception();
            // A null argument is sent as IntPtr.Zero.
            CPageContent_SetMetadata(m_classPointer, argPageMetadata == null ? IntPtr.Zero : argPageMetadata.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Clears the native page; this method leaves the cached array wrappers in the m_objarr
        /// fields as they are.
        /// </summary>
        internal void Clear()
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_Clear(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Binds no native object; Create or SetPointer supplies a pointer before the other methods
        /// are used.
        /// </summary>
        internal WGPageContent()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Frees only what this wrapper created. An adopted or zero pointer returns at once, which
        /// also makes a repeat call after a successful destroy do nothing.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            // The cached array wrappers are disposed before the page itself is destroyed.
            if (m_objarrGetSections != null)
            {
                m_objarrGetSections.Dispose();
            }

            if (m_objarrGetGraphicShapes != null)
            {
                m_objarrGetGraphicShapes.Dispose();
            }

            if (m_objarrQueryPageZones != null)
            {
                m_objarrQueryPageZones.Dispose();
            }

            idrs_exception idrs_exception = new idrs_exception();
            CPageContent_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Zeroing the pointer is what makes later Destroy or Dispose calls return early.
            m_classPointer = IntPtr.Zero;
        }

        #region IDisposable Support

        /// <summary>
        /// Holds the last wrapper GetSections returned; it is reused while the native array stays
        /// the same and is disposed by Destroy.
        /// </summary>
        internal CIDRSObjArray<CPageSection> m_objarrGetSections;
        /// <summary>
        /// Holds the cached wrapper for GetGraphicShapes, under the same rule as
        /// m_objarrGetSections.
        /// </summary>
        internal CIDRSObjArray<CPageGraphicShape> m_objarrGetGraphicShapes;
        /// <summary>
        /// Holds the cached wrapper for QueryPageZones, under the same rule as m_objarrGetSections.
        /// </summary>
        internal CIDRSObjArray<CPageZone> m_objarrQueryPageZones;
        /// <summary>
        /// Dispose of resources
        /// </summary>
        public void Dispose()
        {
            // If Destroy throws, SuppressFinalize is not reached.
            Destroy();
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Returns the raw pointer without handing over ownership; Destroy still decides whether to
        /// free it.
        /// </summary>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Adopts the pointer as not owned, so Destroy will skip it; this call does not destroy any
        /// object the wrapper created before.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
