/*
 * Wraps a native page-zone object from idrsc16.dll: it creates a zone of a given ZoneType,
 * optionally around a polygon, and reads or writes its type, bounding polygon, padding, text
 * direction and reading order. Each native call reports failure through an idrs_exception passed
 * by reference, which becomes a CIDRSException when its ErrorCode is above zero. Both Create
 * overloads take ownership only after a successful call, and Destroy frees the zone only when it
 * is owned and not already zeroed. Padding crosses the boundary as a PaddingInfo struct that is
 * converted to and from CPaddingInfo, and SetPadding copies the struct back into the caller's
 * object after the call.
 */
namespace IDRSNET
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Unlike the text-line and word wrappers, this class keeps no cached array, so Destroy only
    /// frees the zone itself.
    /// </summary>
    internal class WGPageZone: WrapperGlue, IDisposable
    {

        /**
         * @return pointer to created Object
         * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZone_Create(ZoneType evZoneType, ref idrs_exception pargException);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
        * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZone_Destroy(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
         * @return 1 if cObjPtr is a null-pointer, else 0
         * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
         * @return Type of page zone.
        * @see CPageZone ZoneType
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern ZoneType CPageZone_GetZoneType(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
         * @return Pointer to Polygon object.
        * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZone_GetBoundingPolygon(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
          * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
          * @param argBoundingPolygon [in]:Polygon around zone.
        * @see CPageZone
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZone_SetBoundingPolygon(IntPtr argCPageZone, IntPtr argBoundingPolygon, ref idrs_exception pargException);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
         * @return Padding of bounding polygon.
        * @see CPageZone PaddingInfo
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern PaddingInfo CPageZone_GetPadding(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
          * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
          * @param stPaddingInfo [in]:Padding of bounding polygon.
        * @see CPageZone PaddingInfo
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZone_SetPadding(IntPtr argCPageZone, ref PaddingInfo stPaddingInfo, ref idrs_exception pargException);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
         * @return Text orientation derived from page angle and reader flipping.
        * @see CPageZone TextDirection
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern TextDirection CPageZone_GetTextDirection(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
          * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
          * @param evTextDirection [in]:Text orientation derived from page angle and reader flipping.
        * @see CPageZone TextDirection
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZone_SetTextDirection(IntPtr argCPageZone, TextDirection evTextDirection, ref idrs_exception pargException);

        /**
         * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
         * @return Reader order of the zone
        * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CPageZone_GetZoneOrder(IntPtr argCPageZone, ref idrs_exception pargException);

        /**
          * @param argCPageZone "this" CPageZone pointer returned by CPageZone_Create.
          * @param iZoneOrder [in]:Reader order of the zone
        * @see CPageZone
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZone_SetZoneOrder(IntPtr argCPageZone, int iZoneOrder, ref idrs_exception pargException);

        /**
         * @return pointer to created Object ()
         * @see CPageZone
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZone_Create2(ZoneType evZoneType, IntPtr objBoundingPolygon, ref idrs_exception pargException);

        /**
     * Constructor
     */
        internal WGPageZone(IntPtr ptr, bool isFromCreate = false)
        {
            // Borrowed handles are the default; pass isFromCreate true only for a zone this
            // wrapper should free.
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(ZoneType evZoneType)
        {
            idrs_exception idrs_exception = new idrs_exception();
            // Cleared before the native call so a failed creation never leaves the wrapper marked
            // as owner.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageZone_Create(evZoneType, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Ownership is set after the error check, so only a successfully created zone is freed
            // by Destroy.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Creates the zone through CPageZone_Create2, which also receives a polygon handle; a null
        /// polygon is passed as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(ZoneType evZoneType, CPolygon objBoundingPolygon)
        {
            idrs_exception idrs_exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageZone_Create2(evZoneType, (objBoundingPolygon == null) ? IntPtr.Zero : objBoundingPolygon.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // As in the other overload, ownership follows a successful call only.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal ZoneType GetZoneType()
        {
            idrs_exception idrs_exception = new idrs_exception();

            // Positive ErrorCode values throw; otherwise the native ZoneType is returned
            // unchanged.
            ZoneType evReturn = CPageZone_GetZoneType(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return evReturn;
        }
        internal CPolygon GetBoundingPolygon()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr ptr_cPolygon = CPageZone_GetBoundingPolygon(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // The CPolygon is constructed first and disposed again if IsNullObject then reports
            // the handle as null.
            CPolygon cPolygon = new CPolygon(ptr_cPolygon, true);
            // IsNullObject returning 1 means no polygon, and the method yields null.
            if (IsNullObject(ptr_cPolygon) == 1)
            {
                cPolygon.Dispose();
                return null;
            }
            return cPolygon;
        }
        internal void SetBoundingPolygon(CPolygon argBoundingPolygon)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // Passing null sends IntPtr.Zero to the native setter.
            CPageZone_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null) ? IntPtr.Zero : argBoundingPolygon.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        internal CPaddingInfo GetPadding()
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The native call returns the padding struct by value, so nothing is held on the
            // native side after this call.
            PaddingInfo stPaddingInfo = CPageZone_GetPadding(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // The struct is wrapped in a new CPaddingInfo on every call, so two calls give two
            // separate objects.
            return new CPaddingInfo(stPaddingInfo);
        }
        internal void SetPadding(CPaddingInfo stPaddingInfo)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The managed CPaddingInfo is converted into the PaddingInfo struct that the native
            // call accepts by reference.
            PaddingInfo stPaddingInfo_Int = new PaddingInfo(stPaddingInfo);
            // Passed by ref, so the native side can change the struct during the call.
            CPageZone_SetPadding(m_classPointer, ref stPaddingInfo_Int, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Writes the struct, as the native side left it, back into the caller's object; on
            // error the throw above skips this, and the caller's object is left unchanged.
            stPaddingInfo.Update(stPaddingInfo_Int);

        }
        internal TextDirection GetTextDirection()
        {
            idrs_exception idrs_exception = new idrs_exception();

            // Returns the native TextDirection enum once the error check passes.
            TextDirection evReturn = CPageZone_GetTextDirection(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return evReturn;
        }
        internal void SetTextDirection(TextDirection evTextDirection)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The direction enum is forwarded without validation on the managed side.
            CPageZone_SetTextDirection(m_classPointer, evTextDirection, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        internal int GetZoneOrder()
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The zone order is an int from the native side, returned only if no positive
            // ErrorCode was reported.
            int ret = CPageZone_GetZoneOrder(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return ret;
        }
        internal void SetZoneOrder(int iZoneOrder)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // Any int is forwarded; no range is enforced here.
            CPageZone_SetZoneOrder(m_classPointer, iZoneOrder, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }


        /// <summary>
        /// No native zone is made here; Create or SetPointer must supply one.
        /// </summary>
        internal WGPageZone()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Borrowed or already released handles are skipped, so calling Destroy twice is a
            // no-op the second time.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            idrs_exception idrs_exception = new idrs_exception();

            CPageZone_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // Cleared only after a destroy without error; if CPageZone_Destroy throws, the handle
            // remains and can be destroyed again.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// SuppressFinalize runs only when Destroy returned normally.
        /// </summary>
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
        /// Takes a handle as borrowed, so this wrapper will never free it; the handle held before
        /// is overwritten, not destroyed.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
