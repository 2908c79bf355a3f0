/*
 * Wraps a native page-style word pointer and exposes its tabulation list as a
 * CIDRSObjArray<CPageStyleTabulation>. GetPageStyleTabulations keeps the array wrapper in a field
 * and replaces it only when native code returns a different array pointer; otherwise it releases
 * the freshly returned array handle and hands back the cached wrapper. Destroy disposes that
 * cached array before destroying the native word. Like the text element wrapper, it frees only
 * words it owns through Create or the constructor flag.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageStyleWord : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyleWord_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleWord_Destroy(IntPtr argCPageStyleWord, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyleWord_GetPageStyleTabulations(IntPtr argCPageStyleWord, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleWord_SetPageStyleTabulations(IntPtr argCPageStyleWord, IntPtr xPageStyleTabulation, ref idrs_exception pargException);


        /// <summary>
        /// Holds the last tabulation array built by GetPageStyleTabulations. Callers get this same
        /// object for as long as the native array pointer stays unchanged.
        /// </summary>
        internal CIDRSObjArray<CPageStyleTabulation> m_objarrGetPageStyleTabulations;


        internal WGPageStyleWord(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception stException = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageStyleWord_Create(ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Each call fetches a new array handle from native code, then either wraps it or releases
        /// it, depending on whether it matches the cached wrapper's pointer.
        /// </summary>
        internal CIDRSObjArray<CPageStyleTabulation> GetPageStyleTabulations()
        {
            idrs_exception stException = new idrs_exception();
            IntPtr arrayPointer = CPageStyleWord_GetPageStyleTabulations(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (m_objarrGetPageStyleTabulations == null)
                m_objarrGetPageStyleTabulations = new CIDRSObjArray<CPageStyleTabulation>(arrayPointer, true);
            else
            {
                // A different pointer replaces the cached wrapper with a new one. The previous
                // wrapper is not disposed here.
                if (m_objarrGetPageStyleTabulations.IsArrayPtrDifferent(arrayPointer) == true)
                {
                    m_objarrGetPageStyleTabulations = new CIDRSObjArray<CPageStyleTabulation>(arrayPointer, true);
                }
                else
                {
                    // Same array as the cached one: the handle just returned is released with
                    // ArrayInterface_Destroy, so the existing wrapper stays the only one in use.
                    // The exception record is reused and checked again after this call.
                    ArrayInterface_Destroy(arrayPointer, ref stException);
                    if (stException.ErrorCode > 0)
                        throw new CIDRSException(stException);
                }
            }
            return m_objarrGetPageStyleTabulations;
        }

        /// <summary>
        /// Passes the array's native pointer. A null argument throws NullReferenceException before
        /// any native call is made.
        /// </summary>
        internal void SetPageStyleTabulations(CIDRSObjArray<CPageStyleTabulation> xPageStyleTabulation)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleWord_SetPageStyleTabulations(m_classPointer, xPageStyleTabulation.GetPointer(), ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }




        internal WGPageStyleWord()
        {
            SetDllImportResolver();
        }
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
                return;
            // The cached array is disposed before the word itself, and only for owned words,
            // because Destroy has already returned for borrowed ones.
            if (m_objarrGetPageStyleTabulations != null) m_objarrGetPageStyleTabulations.Dispose();
            idrs_exception stException = new idrs_exception();
            CPageStyleWord_Destroy(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
