/*
 * Wraps a native graphic-zone object from idrsc16.dll, created either empty or from an existing
 * CPageZone, and exposes its graphic source type. As in the other wrappers, each native call sets
 * an idrs_exception that is turned into CIDRSException when its ErrorCode is positive. Ownership
 * of the handle follows m_isClassPointerFromCreate, set only after a successful Create, and
 * Destroy frees only owned, non-zero handles.
 */
namespace IDRSNET
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    internal class WGPageZoneGraphic: WrapperGlue, IDisposable
    {


        /**
         * @return pointer to created Object
         * @see CPageZoneGraphic
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphic_Create(ref idrs_exception pargException);

        /**
         * @param argCPageZoneGraphic "this" CPageZoneGraphic pointer returned by CPageZoneGraphic_Create.
        * @see CPageZoneGraphic
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneGraphic_Destroy(IntPtr argCPageZoneGraphic, ref idrs_exception pargException);

        /**
         * @return 1 if cObjPtr is a null-pointer, else 0
         * @see CPageZoneGraphic
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        /**
         * @param argCPageZoneGraphic "this" CPageZoneGraphic pointer returned by CPageZoneGraphic_Create.
         * @return Type of image data.
        * @see CPageZoneGraphic PageZoneGraphicSource
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern PageZoneGraphicSource CPageZoneGraphic_GetGraphicSourceType(IntPtr argCPageZoneGraphic, ref idrs_exception pargException);

        /**
         * @return pointer to created Object
         * @see CPageZoneGraphic
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphic_Create2(IntPtr argPageZone, ref idrs_exception pargException);

        /**
     * Constructor
     */
        internal WGPageZoneGraphic(IntPtr ptr, bool isFromCreate = false)
        {
            // A handle given here is borrowed unless isFromCreate is true.
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception idrs_exception = new idrs_exception();
            // Ownership is dropped before creating, so an error leaves nothing marked for Destroy
            // to free.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneGraphic_Create(ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Builds the graphic zone from an existing CPageZone through CPageZoneGraphic_Create2; a
        /// null zone is sent as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(CPageZone argPageZone)
        {
            idrs_exception idrs_exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneGraphic_Create2((argPageZone == null) ? IntPtr.Zero : argPageZone.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Only a successful creation marks the new handle as owned.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Returns the native PageZoneGraphicSource enum after the usual error check.
        /// </summary>
        internal PageZoneGraphicSource GetGraphicSourceType()
        {
            idrs_exception idrs_exception = new idrs_exception();

            PageZoneGraphicSource evReturn = CPageZoneGraphic_GetGraphicSourceType(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return evReturn;
        }

        /// <summary>
        /// Leaves the wrapper without a handle until Create or SetPointer provides one.
        /// </summary>
        internal WGPageZoneGraphic()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Nothing is released for a borrowed or zero handle.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            idrs_exception idrs_exception = new idrs_exception();

            CPageZoneGraphic_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // Zeroed only after a successful native destroy, which makes a second Destroy a no-op.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// An exception thrown by Destroy skips GC.SuppressFinalize.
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
        /// Stores the handle as borrowed, so Destroy will leave it alone; the earlier handle is not
        /// released.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
