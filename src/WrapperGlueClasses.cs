/*
 * Wraps five native engine objects in glue classes: an image zone with an optional mask, a table
 * zone, a text zone, PDF compression options and PDF custom metadata. Each class keeps its native
 * pointer in the field inherited from WrapperGlue. Every constructor first registers the library
 * resolver. Create, a pointer constructor or SetPointer then attaches an object, and accessors
 * call Cdecl exports that report failure through an idrs_exception struct passed by ref. Destroy
 * frees the object only when this wrapper created it, and the two array getters cache their
 * managed wrapper so repeated reads of the same native array return one object.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Holds the native pointer of a graphic zone that carries an image and an optional
    /// transparency mask. Images cross the boundary as raw pointers taken from CImage.GetPointer,
    /// and a null CImage is sent as IntPtr.Zero.
    /// </summary>
    class WGPageZoneGraphicExternalImage : WrapperGlue, IDisposable
    {
        #region CPageZoneGraphicExternalImage Class Definition
        /// <summary>
        /// The library name must match WrapperGlue.DllIdrsc exactly. ResolveEngine compares it by
        /// string equality and returns IntPtr.Zero for any other name, which leaves loading to the
        /// runtime's default probing.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphicExternalImage_Create(IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphicExternalImage_Create2(IntPtr argImage, IntPtr argImageTransparencyMask, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneGraphicExternalImage_Destroy(IntPtr argCPageZoneGraphicExternalImage, ref idrs_exception pargException);

        /// <summary>
        /// Returns 1 when the engine treats the given pointer as an empty object. The getters below
        /// use it to turn such results into null instead of a wrapper.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneGraphicExternalImage_SetImage(IntPtr argCPageZoneGraphicExternalImage, IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneGraphicExternalImage_SetTransparencyMask(IntPtr argCPageZoneGraphicExternalImage, IntPtr argImageTransparencyMask, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphicExternalImage_GetImage(IntPtr argCPageZoneGraphicExternalImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneGraphicExternalImage_GetTransparencyMask(IntPtr argCPageZoneGraphicExternalImage, ref idrs_exception pargException);


        /// <summary>
        /// Wraps an existing native pointer. Pass isFromCreate true only when this wrapper should
        /// own the object, because that flag is what lets Destroy free it. The resolver is
        /// registered first so the first P/Invoke already loads the engine from beside the
        /// assembly.
        /// </summary>
        internal WGPageZoneGraphicExternalImage(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CImage argImage)
        {
            idrs_exception exception = new idrs_exception();
            // The ownership flag is cleared before the call and set only after the error check. If
            // the engine reports an error, Destroy therefore never tries to free whatever pointer
            // came back.
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneGraphicExternalImage_Create(argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref exception);
            // Only a positive ErrorCode counts as failure; zero and any negative value fall
            // through as success. For example, ErrorCode 3 throws a CIDRSException built from the
            // struct, while 0 returns the new pointer.
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Works like the one-argument Create but also passes a mask. Either CImage may be null and
        /// is then sent as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(CImage argImage, CImage argImageTransparencyMask)
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneGraphicExternalImage_Create2(argImage == null ? IntPtr.Zero : argImage.GetPointer(), argImageTransparencyMask == null ? IntPtr.Zero : argImageTransparencyMask.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal void SetImage(IDRSNET.CImage argImage)
        {
            idrs_exception exception = new idrs_exception();
            // m_classPointer is used as is, so an object must already be attached. After the
            // parameterless constructor it is still IntPtr.Zero until Create succeeds.
            CPageZoneGraphicExternalImage_SetImage(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal void SetTransparencyMask(IDRSNET.CImage argImageTransparencyMask)
        {
            idrs_exception exception = new idrs_exception();
            CPageZoneGraphicExternalImage_SetTransparencyMask(m_classPointer, argImageTransparencyMask == null ? IntPtr.Zero : argImageTransparencyMask.GetPointer(), ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Wraps whatever pointer the engine returns before testing it, then lets IsNullObject
        /// decide. A result of 1 disposes the fresh wrapper and returns null; any other value
        /// returns the wrapper. A failed call throws before any wrapper is made.
        /// </summary>
        internal IDRSNET.CImage GetImage()
        {
            idrs_exception exception = new idrs_exception();
            IntPtr eRPtr = CPageZoneGraphicExternalImage_GetImage(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            IDRSNET.CImage eRet = new IDRSNET.CImage(eRPtr, true);
            if (IsNullObject(eRPtr) == 1)
            {
                eRet.Dispose();
                return null;
            }
            return eRet;
        }

        /// <summary>
        /// Applies the same null handling as GetImage to the mask pointer.
        /// </summary>
        internal IDRSNET.CImage GetTransparencyMask()
        {
            idrs_exception exception = new idrs_exception();
            IntPtr eRPtr = CPageZoneGraphicExternalImage_GetTransparencyMask(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            IDRSNET.CImage eRet = new IDRSNET.CImage(eRPtr, true);
            if (IsNullObject(eRPtr) == 1)
            {
                eRet.Dispose();
                return null;
            }
            return eRet;
        }

        /// <summary>
        /// Leaves m_classPointer at IntPtr.Zero and the ownership flag false, so Destroy does
        /// nothing until Create succeeds.
        /// </summary>
        internal WGPageZoneGraphicExternalImage()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Frees the native object only when this wrapper owns it and still holds a pointer.
        /// Zeroing the pointer afterwards makes a second call a no-op. If the engine reports an
        /// error, the exception leaves the pointer and flag unchanged, so a later call tries again.
        /// </summary>
        internal void Destroy()
        {
            if (this.m_isClassPointerFromCreate && this.m_classPointer != IntPtr.Zero) {
                idrs_exception exception = new idrs_exception();
                CPageZoneGraphicExternalImage_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0) {
                    throw new CIDRSException(exception);
                }
                this.m_classPointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Destroy runs first; if it throws, GC.SuppressFinalize is not reached.
        /// </summary>
        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Attaches a pointer without taking ownership. The flag is cleared, so Destroy will not
        /// free the object this pointer refers to.
        /// </summary>
        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }

    /// <summary>
    /// Table zone wrapper for column and row counts and a cell array. It keeps the last returned
    /// cell array wrapper in m_objarrGetCells.
    /// </summary>
    class WGPageZoneTable : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cached wrapper of the last cell array returned by GetCells. It is reused while
        /// IsArrayPtrDifferent reports no change, and Destroy disposes it before freeing an owned
        /// table.
        /// </summary>
        internal CIDRSObjArray<CPageTableCell> m_objarrGetCells;

        #region CPageZoneTable Class Definition
        /// <summary>
        /// Releases an array handle that the engine returned. GetCells calls it when the returned
        /// handle is not kept in the cache.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneTable_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneTable_Create2(IntPtr argPageZone, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneTable_Destroy(IntPtr argCPageZoneTable, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 CPageZoneTable_GetColsCount(IntPtr argCPageZoneTable, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 CPageZoneTable_GetRowsCount(IntPtr argCPageZoneTable, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneTable_SetColsCount(IntPtr argCPageZoneTable, Int32 iColsCount, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneTable_SetRowsCount(IntPtr argCPageZoneTable, Int32 iRowsCount, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneTable_GetCells(IntPtr argCPageZoneTable, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneTable_SetCells(IntPtr argCPageZoneTable, IntPtr argCells, ref idrs_exception pargException);


        internal WGPageZoneTable(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneTable_Create(ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Builds the table from an existing page zone; a null argument is passed as IntPtr.Zero.
        /// Ownership follows the same clear-then-set order as the parameterless Create.
        /// </summary>
        internal IntPtr Create(IDRSNET.CPageZone argPageZone)
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneTable_Create2(argPageZone == null ? IntPtr.Zero : argPageZone.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// The count is returned exactly as the engine reports it, with no range check on the
        /// managed side.
        /// </summary>
        internal Int32 GetColsCount()
        {
            idrs_exception exception = new idrs_exception();
            Int32 eRet = CPageZoneTable_GetColsCount(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            return eRet;
        }

        internal Int32 GetRowsCount()
        {
            idrs_exception exception = new idrs_exception();
            Int32 eRet = CPageZoneTable_GetRowsCount(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            return eRet;
        }

        /// <summary>
        /// The count is passed through unchecked; any error the engine reports through the struct
        /// surfaces as CIDRSException.
        /// </summary>
        internal void SetColsCount(Int32 iColsCount)
        {
            idrs_exception exception = new idrs_exception();
            CPageZoneTable_SetColsCount(m_classPointer, iColsCount, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal void SetRowsCount(Int32 iRowsCount)
        {
            idrs_exception exception = new idrs_exception();
            CPageZoneTable_SetRowsCount(m_classPointer, iRowsCount, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Returns one managed array per distinct native array. On the first call the returned
        /// handle is wrapped and cached. Later, if IsArrayPtrDifferent reports that the handle
        /// differs, a new wrapper replaces the cache. Otherwise the new handle is released and the
        /// cached wrapper is returned, so two calls on an unchanged table yield the same object.
        /// </summary>
        internal IDRSNET.CIDRSObjArray<IDRSNET.CPageTableCell> GetCells()
        {
            idrs_exception exception = new idrs_exception();
            IntPtr eRPtr = CPageZoneTable_GetCells(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            if (this.m_objarrGetCells == null)
            {
                this.m_objarrGetCells = new IDRSNET.CIDRSObjArray<IDRSNET.CPageTableCell>(eRPtr, true);
            }
            else if (m_objarrGetCells.IsArrayPtrDifferent(eRPtr))
            {
                m_objarrGetCells = new IDRSNET.CIDRSObjArray<IDRSNET.CPageTableCell>(eRPtr, true);
            }
            else
            {
                // The duplicate handle is released because the cached wrapper already stands for
                // this array. The same exception struct is reused here; it passed the earlier
                // check.
                ArrayInterface_Destroy(eRPtr, ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
            }
            return this.m_objarrGetCells;
        }

        /// <summary>
        /// Sends the array's pointer to the engine. Unlike the image setters there is no null
        /// mapping, so a null argCells throws NullReferenceException before the native call. The
        /// cache is left as it is, and the next GetCells decides through IsArrayPtrDifferent
        /// whether to rewrap.
        /// </summary>
        internal void SetCells(IDRSNET.CIDRSObjArray<IDRSNET.CPageTableCell> argCells)
        {
            idrs_exception exception = new idrs_exception();
            CPageZoneTable_SetCells(m_classPointer, argCells.GetPointer(), ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal WGPageZoneTable()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (this.m_isClassPointerFromCreate && this.m_classPointer != IntPtr.Zero) {
                // The cached cell array is disposed before the table is destroyed, and only when
                // this wrapper owns the table; a borrowed table leaves the cache alone.
                if (this.m_objarrGetCells != null) { m_objarrGetCells.Dispose(); }
                idrs_exception exception = new idrs_exception();
                CPageZoneTable_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0) {
                    throw new CIDRSException(exception);
                }
                this.m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }

    /// <summary>
    /// Text zone wrapper whose only content accessors read and write its paragraph group array.
    /// That array is cached the same way as the cells of WGPageZoneTable.
    /// </summary>
    class WGPageZoneText : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cached wrapper of the last paragraph group array returned by GetParagraphsGroups.
        /// Destroy disposes it before freeing an owned text zone.
        /// </summary>
        internal CIDRSObjArray<CPageParagraphsGroup> m_objarrGetParagraphsGroups;

        #region CPageZoneText Class Definition
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneText_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneText_Create2(IntPtr argPageZone, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneText_Destroy(IntPtr argCPageZoneText, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageZoneText_GetParagraphsGroups(IntPtr argCPageZoneText, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageZoneText_SetParagraphsGroups(IntPtr argCPageZoneText, IntPtr argParagraphsGroups, ref idrs_exception pargException);


        internal WGPageZoneText(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneText_Create(ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Builds the text zone from an existing page zone; a null argument is sent as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(IDRSNET.CPageZone argPageZone)
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPageZoneText_Create2(argPageZone == null ? IntPtr.Zero : argPageZone.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Follows the GetCells pattern. For example, two calls between which IsArrayPtrDifferent
        /// reports no difference return the same CIDRSObjArray instance, and the second native
        /// handle is released with ArrayInterface_Destroy.
        /// </summary>
        internal IDRSNET.CIDRSObjArray<IDRSNET.CPageParagraphsGroup> GetParagraphsGroups()
        {
            idrs_exception exception = new idrs_exception();
            IntPtr eRPtr = CPageZoneText_GetParagraphsGroups(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            if (this.m_objarrGetParagraphsGroups == null)
            {
                this.m_objarrGetParagraphsGroups = new IDRSNET.CIDRSObjArray<IDRSNET.CPageParagraphsGroup>(eRPtr, true);
            }
            else if (m_objarrGetParagraphsGroups.IsArrayPtrDifferent(eRPtr))
            {
                m_objarrGetParagraphsGroups = new IDRSNET.CIDRSObjArray<IDRSNET.CPageParagraphsGroup>(eRPtr, true);
            }
            else
            {
                // The extra handle is released because the cache already represents it; skipping
                // this call would leave every repeated read holding one more native array handle.
                ArrayInterface_Destroy(eRPtr, ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
            }
            return this.m_objarrGetParagraphsGroups;
        }

        /// <summary>
        /// A null argParagraphsGroups throws NullReferenceException before the engine is called.
        /// The cached array from the getter is not updated here.
        /// </summary>
        internal void SetParagraphsGroups(IDRSNET.CIDRSObjArray<IDRSNET.CPageParagraphsGroup> argParagraphsGroups)
        {
            idrs_exception exception = new idrs_exception();
            CPageZoneText_SetParagraphsGroups(m_classPointer, argParagraphsGroups.GetPointer(), ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal WGPageZoneText()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (this.m_isClassPointerFromCreate && this.m_classPointer != IntPtr.Zero) {
                // Disposes the cached group array first, while the text zone it came from still
                // exists.
                if (this.m_objarrGetParagraphsGroups != null) { m_objarrGetParagraphsGroups.Dispose(); }
                idrs_exception exception = new idrs_exception();
                CPageZoneText_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0) {
                    throw new CIDRSException(exception);
                }
                this.m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }

    /// <summary>
    /// Wraps compression settings: a quality, plus an image format for bitonal content and one for
    /// color content. Each setting has a getter and setter pair that passes the enum by value
    /// across the boundary.
    /// </summary>
    class WGPdfCompressionOptions : WrapperGlue, IDisposable
    {
        #region CPdfCompressionOptions Class Definition
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPdfCompressionOptions_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPdfCompressionOptions_Destroy(IntPtr argCPdfCompressionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 IsNullObject(IntPtr argCObjPtr);

        /// <summary>
        /// Enums cross the boundary as their underlying integer values, so the managed enum members
        /// must match the values the engine expects. An unnamed value cast to the enum is passed
        /// through unchanged.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPdfCompressionOptions_SetCompressionQuality(IntPtr argCPdfCompressionOptions, IDRSNET.CompressionQuality evCompressionQuality, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRSNET.CompressionQuality CPdfCompressionOptions_GetCompressionQuality(IntPtr argCPdfCompressionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPdfCompressionOptions_SetBitonalFormat(IntPtr argCPdfCompressionOptions, IDRSNET.ImageFormat evBitonalFormat, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRSNET.ImageFormat CPdfCompressionOptions_GetBitonalFormat(IntPtr argCPdfCompressionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPdfCompressionOptions_SetColorFormat(IntPtr argCPdfCompressionOptions, IDRSNET.ImageFormat evColorFormat, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRSNET.ImageFormat CPdfCompressionOptions_GetColorFormat(IntPtr argCPdfCompressionOptions, ref idrs_exception pargException);


        internal WGPdfCompressionOptions(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPdfCompressionOptions_Create(ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal void SetCompressionQuality(IDRSNET.CompressionQuality evCompressionQuality)
        {
            idrs_exception exception = new idrs_exception();
            CPdfCompressionOptions_SetCompressionQuality(m_classPointer, evCompressionQuality, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// If the engine returns a number that has no named member, the enum result still carries
        /// that number.
        /// </summary>
        internal IDRSNET.CompressionQuality GetCompressionQuality()
        {
            idrs_exception exception = new idrs_exception();
            IDRSNET.CompressionQuality eRet = CPdfCompressionOptions_GetCompressionQuality(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            return eRet;
        }

        /// <summary>
        /// The bitonal and color formats are stored separately; setting one does not change the
        /// other on the managed side.
        /// </summary>
        internal void SetBitonalFormat(IDRSNET.ImageFormat evBitonalFormat)
        {
            idrs_exception exception = new idrs_exception();
            CPdfCompressionOptions_SetBitonalFormat(m_classPointer, evBitonalFormat, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal IDRSNET.ImageFormat GetBitonalFormat()
        {
            idrs_exception exception = new idrs_exception();
            IDRSNET.ImageFormat eRet = CPdfCompressionOptions_GetBitonalFormat(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            return eRet;
        }

        internal void SetColorFormat(IDRSNET.ImageFormat evColorFormat)
        {
            idrs_exception exception = new idrs_exception();
            CPdfCompressionOptions_SetColorFormat(m_classPointer, evColorFormat, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
        }

        internal IDRSNET.ImageFormat GetColorFormat()
        {
            idrs_exception exception = new idrs_exception();
            IDRSNET.ImageFormat eRet = CPdfCompressionOptions_GetColorFormat(m_classPointer, ref exception);
            if (exception.ErrorCode > 0) {
                throw new CIDRSException(exception);
            }
            return eRet;
        }

        internal WGPdfCompressionOptions()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Frees the options object only when this wrapper owns it and then zeroes the pointer, so
        /// repeated calls do nothing.
        /// </summary>
        internal void Destroy()
        {
            if (this.m_isClassPointerFromCreate && this.m_classPointer != IntPtr.Zero) {
                idrs_exception exception = new idrs_exception();
                CPdfCompressionOptions_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0) {
                    throw new CIDRSException(exception);
                }
                this.m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }

    /// <summary>
    /// Exposes only the lifecycle of the native metadata object: Create, Destroy and pointer
    /// access. No accessors are declared in this class.
    /// </summary>
    class WGPdfCustomMetadata : WrapperGlue, IDisposable
    {
        #region CPdfCustomMetadata Class Definition
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPdfCustomMetadata_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPdfCustomMetadata_Destroy(IntPtr argCPdfCustomMetadata, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 IsNullObject(IntPtr argCObjPtr);


        internal WGPdfCustomMetadata(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Clears ownership before the call and sets it only after the error check, like the other
        /// Create methods.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            this.m_isClassPointerFromCreate = false;
            m_classPointer = CPdfCustomMetadata_Create(ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            this.m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal WGPdfCustomMetadata()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Frees only an owned, non-zero pointer. An engine error throws and leaves the pointer in
        /// place for a retry.
        /// </summary>
        internal void Destroy()
        {
            if (this.m_isClassPointerFromCreate && this.m_classPointer != IntPtr.Zero) {
                idrs_exception exception = new idrs_exception();
                CPdfCustomMetadata_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0) {
                    throw new CIDRSException(exception);
                }
                this.m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Attaches a pointer that this wrapper will not free, because clearing the flag makes
        /// Destroy skip it.
        /// </summary>
        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }
}
