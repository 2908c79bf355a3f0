/*
 * Exposes a native table cell to managed code through cdecl P/Invoke entry points. Each instance
 * keeps a native pointer in m_classPointer and sends every getter and setter to the matching
 * native function along with that pointer. Every call passes a fresh idrs_exception by reference
 * and turns a positive ErrorCode into a CIDRSException right after the call. The
 * m_isClassPointerFromCreate flag is set by Create or the constructor and cleared by SetPointer,
 * and it decides whether Destroy frees the native cell. The text line array returned by
 * GetTextLines is cached in a field and disposed before the cell itself is destroyed.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Holds one native cell pointer and an ownership flag, both inherited from WrapperGlue, since
    /// this class declares neither.
    /// </summary>
    class WGPageTableCell : WrapperGlue, IDisposable
    {
        #region Dll Imports

        /// <summary>
        /// Frees a native array handle; GetTextLines calls it when it keeps its cached managed
        /// array and has no use for the fresh handle.
        /// </summary>
        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTableCell_Create(ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_Destroy(IntPtr argCPageTableCell, ref idrs_exception pargException);

        /// <summary>
        /// GetCellStyle treats a return of 1 as a null native style and any other value as a real
        /// object.
        /// </summary>
        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IDRS_RECT CPageTableCell_GetBoundingBox(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CPageTableCell_GetRowIndex(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CPageTableCell_GetColIndex(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CPageTableCell_GetRowSpan(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CPageTableCell_GetColSpan(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTableCell_GetCellStyle(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTableCell_GetTextLines(IntPtr argCPageTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetBoundingBox(IntPtr argCPageTableCell, ref IDRS_RECT rcBoundingBox, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetRowIndex(IntPtr argCPageTableCell, int iRowIndex, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetColIndex(IntPtr argCPageTableCell, int iColIndex, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetRowSpan(IntPtr argCPageTableCell, int iRowSpan, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetColSpan(IntPtr argCPageTableCell, int iColSpan, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetCellStyle(IntPtr argCPageTableCell, IntPtr argPageStyleTableCell, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTableCell_SetTextLines(IntPtr argCPageTableCell, IntPtr argTextLines, ref idrs_exception pargException);


        #endregion
        /// <summary>
        /// Wraps a pointer obtained elsewhere; because isFromCreate defaults to false, Destroy
        /// leaves such a pointer alone unless the caller passes true.
        /// </summary>
        internal WGPageTableCell(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            var ex = new idrs_exception();

            // The flag is cleared before the native call so that, if creation fails and throws,
            // Destroy returns early instead of freeing whatever pointer was stored.
            m_isClassPointerFromCreate = false;

            m_classPointer = CPageTableCell_Create(ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The cell is marked as owned only after a successful call, which is what later lets
            // Destroy free it.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal CIDRSRect GetBoundingBox()
        {
            var ex = new idrs_exception();

            IDRS_RECT result = CPageTableCell_GetBoundingBox(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The caller receives only a copy of the native rectangle; edits to it reach the cell
            // only through SetBoundingBox.
            return new CIDRSRect(result);
        }

        internal int GetRowIndex()
        {
            var ex = new idrs_exception();

            int result = CPageTableCell_GetRowIndex(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal int GetColIndex()
        {
            var ex = new idrs_exception();

            int result = CPageTableCell_GetColIndex(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal int GetRowSpan()
        {
            var ex = new idrs_exception();

            int result = CPageTableCell_GetRowSpan(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal int GetColSpan()
        {
            var ex = new idrs_exception();

            int result = CPageTableCell_GetColSpan(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal CPageStyleTableCell GetCellStyle()
        {
            var ex = new idrs_exception();

            IntPtr result = CPageTableCell_GetCellStyle(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The wrapper is built before the null test; when the native side reports a null
            // object, the wrapper is disposed at once and the caller gets null rather than an
            // object around nothing.
            var retVal = new CPageStyleTableCell(result, true);
            if (IsNullObject(result) == 1)
            {
                retVal.Dispose();

                return null;
            }

            return retVal;
        }

        /// <summary>
        /// Hands back the same cached CIDRSObjArray across calls, so all callers share one instance
        /// until the native side returns a different array pointer.
        /// </summary>
        internal CIDRSObjArray<CPageTextLine> GetTextLines()
        {
            var ex = new idrs_exception();

            IntPtr arrayPointer = CPageTableCell_GetTextLines(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // If managed object isn't created. This is only the case
            // when this method is called the first time.
            if (m_objarrGetTextLines == null)
            {
                m_objarrGetTextLines = new CIDRSObjArray<CPageTextLine>(arrayPointer, true);
            }
            // Creates a new object if underlying native object is new, when Cleanup is called between.
            else if (m_objarrGetTextLines.IsArrayPtrDifferent(arrayPointer))
            {
                m_objarrGetTextLines = new CIDRSObjArray<CPageTextLine>(arrayPointer, true);
            }
            // Free native array after use, if managed object already is created and
            // underlying native object stays the same.
            else
            {
                ArrayInterface_Destroy(arrayPointer, ref ex);

                // A failure while freeing the extra handle still throws, so the cached array is
                // not returned in that case.
                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }

            return m_objarrGetTextLines;
        }

        internal void SetBoundingBox(CIDRSRect rcBoundingBox)
        {
            var ex = new idrs_exception();

            // The managed rect is copied into a native struct passed by reference, so the native
            // side can both read it and write back into it.
            var rcBoundingBox_local = new IDRS_RECT(rcBoundingBox);

            CPageTableCell_SetBoundingBox(m_classPointer, ref rcBoundingBox_local, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // This runs only when no error was raised, so after a failed call rcBoundingBox keeps
            // its previous values; after a successful one it takes whatever the native struct now
            // holds.
            rcBoundingBox.Update(rcBoundingBox_local);
        }

        internal void SetRowIndex(int iRowIndex)
        {
            var ex = new idrs_exception();

            // No managed range check is made on the index; any rejection comes back through ex as
            // a CIDRSException.
            CPageTableCell_SetRowIndex(m_classPointer, iRowIndex, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetColIndex(int iColIndex)
        {
            var ex = new idrs_exception();

            CPageTableCell_SetColIndex(m_classPointer, iColIndex, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetRowSpan(int iRowSpan)
        {
            var ex = new idrs_exception();

            // Spans are passed through unchecked, like the indices, so zero or negative values are
            // left for the native side to accept or reject.
            CPageTableCell_SetRowSpan(m_classPointer, iRowSpan, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetColSpan(int iColSpan)
        {
            var ex = new idrs_exception();

            CPageTableCell_SetColSpan(m_classPointer, iColSpan, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetCellStyle(CPageStyleTableCell argPageStyleTableCell)
        {
            var ex = new idrs_exception();

            // A null style is sent as IntPtr.Zero instead of being rejected.
            CPageTableCell_SetCellStyle(m_classPointer, (argPageStyleTableCell == null) ? IntPtr.Zero : argPageStyleTableCell.GetPointer(), ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetTextLines(CIDRSObjArray<CPageTextLine> argTextLines)
        {
            var ex = new idrs_exception();

            // argTextLines must not be null: GetPointer is called on it without the IntPtr.Zero
            // mapping used in SetCellStyle.
            CPageTableCell_SetTextLines(m_classPointer, argTextLines.GetPointer(), ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        /// <summary>
        /// Cache for GetTextLines; it stays null until the first call, and Destroy disposes it
        /// before freeing the native cell.
        /// </summary>
        internal CIDRSObjArray<CPageTextLine> m_objarrGetTextLines;
        /// <summary>
        /// Sets no pointer, so Create or SetPointer must supply one before the getters and setters
        /// are used.
        /// </summary>
        internal WGPageTableCell()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Borrowed pointers and already freed ones are skipped, so a second Destroy after a
            // successful one sees IntPtr.Zero and returns.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            // Frees the allocated memory in the native object before deleting the object
            if (m_objarrGetTextLines != null)
            {
                m_objarrGetTextLines.Dispose();
            }

            var ex = new idrs_exception();

            CPageTableCell_Destroy(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The pointer is zeroed only after a successful native destroy; if that call throws,
            // the pointer and flag stay set and a later Destroy tries again.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();

            // If Destroy throws, this line is not reached.
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Replaces the pointer without freeing the previous one and marks the new one as not
        /// owned, so Destroy will not free it.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
