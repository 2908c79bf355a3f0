/*
 * Wraps a native text-line object from idrsc16.dll behind a handle so managed code can create it,
 * read and write its bounding polygon, baseline and word array, and free it. Each wrapper method
 * that calls a native function passes a fresh idrs_exception by reference and throws
 * CIDRSException when its ErrorCode comes back above zero. Ownership is tracked by
 * m_isClassPointerFromCreate: Destroy frees only a handle obtained through Create or passed in
 * with isFromCreate true. GetWords keeps its array wrapper in m_objarrGetWords between calls, and
 * Destroy disposes that wrapper before it frees the line.
 */
namespace IDRSNET
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    internal class WGPageTextLine : WrapperGlue, IDisposable
    {

        /// <summary>
        /// Releases a native array handle; GetWords calls it on a freshly returned words array when
        /// it keeps the wrapper it already cached.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        /// <summary>
        /// Words wrapper shared between GetWords calls; it stays null until the first GetWords and
        /// is disposed by Destroy only when this wrapper owns the line.
        /// </summary>
        internal CIDRSObjArray<CPageWord> m_objarrGetWords;

        /**
         * @return pointer to created Object
         * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageTextLine_Create(ref idrs_exception pargException);

        /**
         * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
        * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageTextLine_Destroy(IntPtr argCPageTextLine, ref idrs_exception pargException);

        /**
         * @return 1 if cObjPtr is a null-pointer, else 0
         * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        /**
         * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
         * @return Pointer to Polygon object.
        * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageTextLine_GetBoundingPolygon(IntPtr argCPageTextLine, ref idrs_exception pargException);

        /**
          * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
          * @param argBoundingPolygon [in]:Polygon around text line
        * @see CPageTextLine
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageTextLine_SetBoundingPolygon(IntPtr argCPageTextLine, IntPtr argBoundingPolygon, ref idrs_exception pargException);

        /**
         * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
         * @return Baseline distance from text bounding box to the bottom of the bounding box.
        * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CPageTextLine_GetBaseline(IntPtr argCPageTextLine, ref idrs_exception pargException);

        /**
          * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
          * @param iBaseline [in]:Baseline distance from text bounding box to the bottom of the bounding box.
        * @see CPageTextLine
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageTextLine_SetBaseline(IntPtr argCPageTextLine, int iBaseline, ref idrs_exception pargException);

        /**
         * @param argCPageTextLine "this" CPageTextLine pointer returned by CPageTextLine_Create.
         * @return 
         < CPageWord[]>
        * @see CPageTextLine
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageTextLine_GetWords(IntPtr argCPageTextLine, ref idrs_exception pargException);

        /// <summary>
        /// Passes a words array to the line as the raw handle taken from a CIDRSObjArray.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageTextLine_SetWords(IntPtr argCPageTextLine, IntPtr argxWords, ref idrs_exception pargException);

        /**
     * Constructor
     */
        internal WGPageTextLine(IntPtr ptr, bool isFromCreate = false)
        {
            // Wraps an existing native handle; with the default isFromCreate of false the wrapper
            // does not own it, so Destroy leaves the native object alone.
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception idrs_exception = new idrs_exception();
            // The flag is cleared before the native call, so if creation reports an error and
            // throws, the handle stored on the next line is not treated as owned and Destroy will
            // not free it.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageTextLine_Create(ref idrs_exception);
            // Only a positive ErrorCode counts as failure; zero or negative codes are treated as
            // success.
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Ownership is claimed only after creation succeeded, which is what lets Destroy free
            // this object later.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }


        /// <summary>
        /// Returns the line's polygon wrapped in a CPolygon, or null when IsNullObject reports the
        /// returned handle as null.
        /// </summary>
        internal CPolygon GetBoundingPolygon()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr ptr_cPolygon = CPageTextLine_GetBoundingPolygon(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // The wrapper is built before the null check, so for a null handle one is created and
            // then disposed straight away.
            CPolygon cPolygon = new CPolygon(ptr_cPolygon, true);
            // IsNullObject returns 1 for a null pointer; the caller then receives null instead of
            // a wrapper around nothing.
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

            // A null polygon is sent as IntPtr.Zero instead of being dereferenced.
            CPageTextLine_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null) ? IntPtr.Zero : argBoundingPolygon.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        internal int GetBaseline()
        {
            idrs_exception idrs_exception = new idrs_exception();

            int ret = CPageTextLine_GetBaseline(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return ret;
        }
        internal void SetBaseline(int iBaseline)
        {
            idrs_exception idrs_exception = new idrs_exception();

            CPageTextLine_SetBaseline(m_classPointer, iBaseline, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        /// <summary>
        /// While IsArrayPtrDifferent reports the same array, every call returns the same wrapper
        /// instance. Example: the first call caches wrapper A; a second call whose handle counts as
        /// the same releases that handle and returns A again; a third call with a different array
        /// replaces the cache with a new wrapper B.
        /// </summary>
        internal CIDRSObjArray<CPageWord> GetWords()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr xWordsPtr = CPageTextLine_GetWords(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // First call: nothing is cached yet, so the returned handle becomes the cache.
            if (m_objarrGetWords == null)
            {
                m_objarrGetWords = new CIDRSObjArray<CPageWord>(xWordsPtr, true);
            }
            else
            {
                if (m_objarrGetWords.IsArrayPtrDifferent(xWordsPtr))
                {
                    m_objarrGetWords = new CIDRSObjArray<CPageWord>(xWordsPtr, true);
                }
                else
                {
                    // Same array as the one cached: the extra handle from this call is released,
                    // and an error from that release throws like any other call.
                    ArrayInterface_Destroy(xWordsPtr, ref idrs_exception);
                    if (idrs_exception.ErrorCode > 0)
                    {
                        throw new CIDRSException(idrs_exception);
                    }
                }
            }
            return m_objarrGetWords;
        }
        internal void SetWords(CIDRSObjArray<CPageWord> argxWords)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // There is no null check here, so a null argxWords throws NullReferenceException
            // before the native call is made.
            CPageTextLine_SetWords(m_classPointer, argxWords.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }


        /// <summary>
        /// Sets no handle; a native object is attached later through Create or SetPointer.
        /// </summary>
        internal WGPageTextLine()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Borrowed or already freed handles return at once, so Destroy does nothing for
            // wrappers of objects they do not own or on a second call.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }
            // The cached words array is disposed before the line itself is destroyed.
            if (m_objarrGetWords != null)
            {
                m_objarrGetWords.Dispose();
            }

            idrs_exception idrs_exception = new idrs_exception();

            CPageTextLine_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // The handle is zeroed only after a successful destroy; if the native call throws, the
            // handle stays set and a later Destroy tries again.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// If Destroy throws, GC.SuppressFinalize is not reached.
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
        /// Adopts a handle without ownership, so Destroy will not free it; the handle held before
        /// is overwritten without being released.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
