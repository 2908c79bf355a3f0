/*
 * Wraps a native page section in idrsc16.dll: its bounding box, its column and zone arrays, and a
 * line-between-columns flag. Each property is read or written through one export, and an ErrorCode
 * above zero becomes a CIDRSException. The column and zone getters keep the last array wrapper
 * they returned and reuse it while IsArrayPtrDifferent reports no change, releasing the extra
 * native handle instead. Create, or a pointer passed with isFromCreate true, makes this wrapper
 * the owner. Only then does Destroy dispose the cached arrays and free the section.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageSection : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cache for GetColumns. Destroy disposes it only when this wrapper owns the native
        /// section.
        /// </summary>
        internal CIDRSObjArray<CPageColumn> m_objarrGetColumns;

        /// <summary>
        /// Cache for GetZones, with the same lifetime rule as the columns cache.
        /// </summary>
        internal CIDRSObjArray<CPageZone> m_objarrGetZones;

        internal WGPageSection(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        /// <summary>
        /// The ownership flag is set only after the native call succeeds, so a failed create leaves
        /// Destroy nothing to free.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageSection_Create(ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageSection_Create(ref idrs_exception pargException);

        /// <summary>
        /// Builds a new CIDRSRect from the IDRS_RECT value the export returns. Changes are written
        /// back through SetBoundingBox.
        /// </summary>
        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception ex = new idrs_exception();
            IDRS_RECT rect = CPageSection_GetBoundingBox(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            return new CIDRSRect(rect);
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_RECT CPageSection_GetBoundingBox(IntPtr argCPageSection, ref idrs_exception pargException);

        /// <summary>
        /// The rectangle is passed by ref. After a successful call its contents are copied back
        /// into rcBoundingBox, so the caller's object shows any adjustment made on the native side.
        /// If the call throws, rcBoundingBox is not updated.
        /// </summary>
        internal void SetBoundingBox(CIDRSRect rcBoundingBox)
        {
            idrs_exception ex = new idrs_exception();
            IDRS_RECT rect = new IDRS_RECT(rcBoundingBox);
            CPageSection_SetBoundingBox(m_classPointer, ref rect, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            rcBoundingBox.Update(rect);
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSection_SetBoundingBox(IntPtr argCPageSection, ref IDRS_RECT rcBoundingBox, ref idrs_exception pargException);

        /// <summary>
        /// The first call wraps the returned handle as an owning array. Later, if
        /// IsArrayPtrDifferent reports a new handle, the cache is replaced by a fresh wrapper.
        /// Otherwise the just-returned handle is released with ArrayInterface_Destroy and the
        /// cached wrapper is returned, so repeated calls give the same object while the native
        /// array is unchanged.
        /// </summary>
        internal CIDRSObjArray<CPageColumn> GetColumns()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageSection_GetColumns(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            if (m_objarrGetColumns == null)
            {
                m_objarrGetColumns = new CIDRSObjArray<CPageColumn>(intPtr, isFromCreate: true);
            }
            else if (m_objarrGetColumns.IsArrayPtrDifferent(intPtr))
            {
                m_objarrGetColumns = new CIDRSObjArray<CPageColumn>(intPtr, isFromCreate: true);
            }
            else
            {
                ArrayInterface_Destroy(intPtr, ref ex);
                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }
            return m_objarrGetColumns;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageSection_GetColumns(IntPtr argCPageSection, ref idrs_exception pargException);

        /// <summary>
        /// Same caching as GetColumns, applied to the zone array and its own cache field.
        /// </summary>
        internal CIDRSObjArray<CPageZone> GetZones()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageSection_GetZones(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            if (m_objarrGetZones == null)
            {
                m_objarrGetZones = new CIDRSObjArray<CPageZone>(intPtr, isFromCreate: true);
            }
            else if (m_objarrGetZones.IsArrayPtrDifferent(intPtr))
            {
                m_objarrGetZones = new CIDRSObjArray<CPageZone>(intPtr, isFromCreate: true);
            }
            else
            {
                ArrayInterface_Destroy(intPtr, ref ex);
                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }
            return m_objarrGetZones;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageSection_GetZones(IntPtr argCPageSection, ref idrs_exception pargException);

        /// <summary>
        /// xColumns must not be null: GetPointer is called on it directly, so null throws
        /// NullReferenceException before any native call.
        /// </summary>
        internal void SetColumns(CIDRSObjArray<CPageColumn> xColumns)
        {
            idrs_exception ex = new idrs_exception();
            CPageSection_SetColumns(m_classPointer, xColumns.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSection_SetColumns(IntPtr argCPageSection, IntPtr xColumns, ref idrs_exception pargException);

        /// <summary>
        /// xZones must not be null, since GetPointer is called on it without a check.
        /// </summary>
        internal void SetZones(CIDRSObjArray<CPageZone> xZones)
        {
            idrs_exception ex = new idrs_exception();
            CPageSection_SetZones(m_classPointer, xZones.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSection_SetZones(IntPtr argCPageSection, IntPtr xZones, ref idrs_exception pargException);

        /// <summary>
        /// Nonzero from the export maps to true, zero to false.
        /// </summary>
        internal bool HasLineBetweenColumns()
        {
            idrs_exception ex = new idrs_exception();
            int result = CPageSection_HasLineBetweenColumns(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CPageSection_HasLineBetweenColumns(IntPtr argCPageSection, ref idrs_exception pargException);

        /// <summary>
        /// Sends 1 for true and 0 for false.
        /// </summary>
        internal void SetHasLineBetweenColumns(bool bValue)
        {
            idrs_exception ex = new idrs_exception();
            CPageSection_SetHasLineBetweenColumns(m_classPointer, bValue ? 1 : 0, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSection_SetHasLineBetweenColumns(IntPtr argCPageSection, int bValue, ref idrs_exception pargException);

        internal WGPageSection()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Returns at once when the section is adopted or already released, so in that case the
        /// cached arrays are not disposed here. Otherwise both arrays are disposed before the
        /// section itself. The pointer is cleared only if the native destroy succeeds.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || !(m_classPointer != IntPtr.Zero))
            {
                return;
            }
            if (m_objarrGetColumns != null)
            {
                m_objarrGetColumns.Dispose();
            }
            if (m_objarrGetZones != null)
            {
                m_objarrGetZones.Dispose();
            }
            idrs_exception ex = new idrs_exception();
            CPageSection_Destroy(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            m_classPointer = IntPtr.Zero;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSection_Destroy(IntPtr argCPageSection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// The adopted pointer is not owned, so Destroy will not free it. The cached column and
        /// zone wrappers from the previous pointer are kept.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
