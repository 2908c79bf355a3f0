/*
 * Wraps a native word object from idrsc16.dll so managed code can create it, read and write its
 * bounding polygon, style, text-element array and hyperlink type, and destroy it. A failed native
 * call is detected through the idrs_exception passed by reference and raised as CIDRSException
 * once its ErrorCode is positive. Object-valued getters wrap the returned handle and turn a native
 * null into a C# null, while setters send IntPtr.Zero for a null argument, except SetTextElements,
 * which reads the pointer directly. GetTextElements caches one array wrapper in
 * m_objarrGetTextElements, and Destroy disposes it before freeing the word, but only when this
 * wrapper owns the word.
 */
namespace IDRSNET
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    internal class WGPageWord: WrapperGlue, IDisposable
    {

        /// <summary>
        /// Native array release, used by GetTextElements to drop a duplicate handle to the array it
        /// has already cached.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        /// <summary>
        /// Text-element array wrapper kept between GetTextElements calls; null until the first
        /// call.
        /// </summary>
        internal CIDRSObjArray<CPageTextElement> m_objarrGetTextElements;

        /**
         * @return pointer to created Object
         * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageWord_Create(ref idrs_exception pargException);

        /**
         * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
        * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageWord_Destroy(IntPtr argCPageWord, ref idrs_exception pargException);

        /**
         * @return 1 if cObjPtr is a null-pointer, else 0
         * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        /**
         * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
         * @return Pointer to Polygon object.
        * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageWord_GetBoundingPolygon(IntPtr argCPageWord, ref idrs_exception pargException);

        /**
          * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
          * @param argBoundingPolygon [in]:Polygon around Word
        * @see CPageWord
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageWord_SetBoundingPolygon(IntPtr argCPageWord, IntPtr argBoundingPolygon, ref idrs_exception pargException);

        /**
         * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
         * @return Pointer to Style object.
        * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageWord_GetStyle(IntPtr argCPageWord, ref idrs_exception pargException);

        /**
          * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
          * @param argStyleWord [in]:Style information for the words.
        * @see CPageWord
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageWord_SetStyle(IntPtr argCPageWord, IntPtr argStyleWord, ref idrs_exception pargException);

        /**
         * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
         * @return 
         < CPageTextElement[]>
        * @see CPageWord
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CPageWord_GetTextElements(IntPtr argCPageWord, ref idrs_exception pargException);

        /// <summary>
        /// Stores a text-element array on the word, given as the raw handle of a CIDRSObjArray.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageWord_SetTextElements(IntPtr argCPageWord, IntPtr argTextElements, ref idrs_exception pargException);

        /**
         * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
         * @return Hyperlink type .
        * @see CPageWord Hyperlink
         */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern Hyperlink CPageWord_GetHyperlinkType(IntPtr argCPageWord, ref idrs_exception pargException);

        /**
          * @param argCPageWord "this" CPageWord pointer returned by CPageWord_Create.
          * @param evHyperlinkType [in]:Hyperlink type .
        * @see CPageWord Hyperlink
          */
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CPageWord_SetHyperlinkType(IntPtr argCPageWord, Hyperlink evHyperlinkType, ref idrs_exception pargException);

        /**
     * Constructor
     */
        internal WGPageWord(IntPtr ptr, bool isFromCreate = false)
        {
            // With isFromCreate left at false the handle is borrowed, and Destroy will not free
            // it.
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception idrs_exception = new idrs_exception();
            // Resetting ownership first means a handle returned together with an error is never
            // freed by Destroy.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageWord_Create(ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Set only once creation succeeded; from here on Destroy frees this word.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }


        internal CPolygon GetBoundingPolygon()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr ptr_cPolygon = CPageWord_GetBoundingPolygon(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // The polygon wrapper exists before the null test and is disposed at once if the
            // handle turns out null.
            CPolygon cPolygon = new CPolygon(ptr_cPolygon, true);
            // A result of 1 from IsNullObject means the word has no polygon, and null is returned.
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

            // A null polygon is sent to the native call as IntPtr.Zero.
            CPageWord_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null) ? IntPtr.Zero : argBoundingPolygon.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        /// <summary>
        /// Same shape as GetBoundingPolygon: wrap the style handle in a CPageStyleWord, then hand
        /// back null when IsNullObject says the handle is null.
        /// </summary>
        internal CPageStyleWord GetStyle()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr ptr_cPageStyleWord = CPageWord_GetStyle(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // Built before the null test, so a null handle still produces a short-lived wrapper
            // that is disposed before null is returned.
            CPageStyleWord cPageStyleWord = new CPageStyleWord(ptr_cPageStyleWord, true);
            if (IsNullObject(ptr_cPageStyleWord) == 1)
            {
                cPageStyleWord.Dispose();
                return null;
            }
            return cPageStyleWord;
        }
        internal void SetStyle(CPageStyleWord argStyleWord)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // A null style is passed as IntPtr.Zero rather than read through GetPointer.
            CPageWord_SetStyle(m_classPointer, (argStyleWord == null) ? IntPtr.Zero : argStyleWord.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        /// <summary>
        /// Returns the cached wrapper for as long as IsArrayPtrDifferent finds the native handle
        /// unchanged, and builds a new wrapper when it changes. Example: call one caches wrapper A,
        /// call two gets a handle judged the same so that handle is released and A is returned,
        /// call three gets a different handle and the cache becomes wrapper B.
        /// </summary>
        internal CIDRSObjArray<CPageTextElement> GetTextElements()
        {
            idrs_exception idrs_exception = new idrs_exception();

            IntPtr xTextElementsPtr = CPageWord_GetTextElements(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // On the first call there is no cache, so the new handle is wrapped and stored.
            if (m_objarrGetTextElements == null)
            {
                m_objarrGetTextElements = new CIDRSObjArray<CPageTextElement>(xTextElementsPtr, true);
            }
            else
            {
                if (m_objarrGetTextElements.IsArrayPtrDifferent(xTextElementsPtr))
                {
                    m_objarrGetTextElements = new CIDRSObjArray<CPageTextElement>(xTextElementsPtr, true);
                }
                else
                {
                    // The duplicate handle is released so the cached wrapper is the one kept; a
                    // failed release throws CIDRSException.
                    ArrayInterface_Destroy(xTextElementsPtr, ref idrs_exception);
                    if (idrs_exception.ErrorCode > 0)
                    {
                        throw new CIDRSException(idrs_exception);
                    }
                }
            }
            return m_objarrGetTextElements;
        }
        internal void SetTextElements(CIDRSObjArray<CPageTextElement> argTextElements)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // argTextElements is read without a null check, so null raises NullReferenceException
            // before anything reaches the native side.
            CPageWord_SetTextElements(m_classPointer, argTextElements.GetPointer(), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }
        internal Hyperlink GetHyperlinkType()
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The Hyperlink enum is returned straight from the native call, and a value is handed
            // back only when no positive ErrorCode was set.
            Hyperlink evReturn = CPageWord_GetHyperlinkType(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            return evReturn;
        }
        internal void SetHyperlinkType(Hyperlink evHyperlinkType)
        {
            idrs_exception idrs_exception = new idrs_exception();

            // The enum value is passed to the native call as is, with no range check on the
            // managed side.
            CPageWord_SetHyperlinkType(m_classPointer, evHyperlinkType, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

        }


        /// <summary>
        /// Creates no native object; Create or SetPointer supplies the handle.
        /// </summary>
        internal WGPageWord()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Nothing is freed for a borrowed handle or a zero one, so repeat calls and wrappers
            // of borrowed words are harmless.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }
            // The text-element cache is disposed ahead of the word that produced it.
            if (m_objarrGetTextElements != null)
            {
                m_objarrGetTextElements.Dispose();
            }

            idrs_exception idrs_exception = new idrs_exception();

            CPageWord_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // Reached only when the native destroy reported no error; a throw above leaves the
            // handle in place.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Releases the native word and then suppresses finalization; an exception from Destroy
        /// skips the suppression.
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
        /// Points the wrapper at another word without taking ownership; the previous handle is
        /// dropped, not freed.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

    }
}
