/*
 * Wraps a native OCR context object from idrsc16.dll, exposing its languages, text detection
 * sensitivity, font info computation, character set and text type through P/Invoke calls. Every
 * native call fills an idrs_exception passed by reference, and the wrapper throws CIDRSException
 * whenever its ErrorCode comes back positive. A handle either comes from one of the Create
 * overloads, which mark it as owned, or is adopted through the pointer constructor or SetPointer,
 * which leave it unowned unless isFromCreate is true. Destroy frees the native object only for
 * owned handles, and first disposes the language array cached by GetLanguages.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

namespace IDRSNET
{
    internal class WGOcrContext : WrapperGlue, IDisposable
    {
    /// <summary>
    /// Language array last returned by GetLanguages. It is kept so that a call whose native pointer
    /// IsArrayPtrDifferent reports as the same returns the existing wrapper. Destroy disposes it
    /// before freeing the context.
    /// </summary>
    internal CIDRSObjArray<Language> m_objarrGetLanguages;
    
    /// <summary>
    /// Frees a native array handle. GetLanguages uses it to release a returned array that the
    /// cached wrapper already represents.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrContext_Create(Language lLanguage, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrContext_Create2(IntPtr xlLanguages, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrContext_Create3(Language[] xlLanguages, UInt32 uiLanguagesCount, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_Destroy(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrContext_GetLanguages(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_SetLanguages(IntPtr argCOcrContext, IntPtr argLanguages, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_SetTextDetectionSensivity(IntPtr argCOcrContext, TextDetectionSensivity evTextDetectionSensivity, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern TextDetectionSensivity COcrContext_GetTextDetectionSensivity(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_SetFontInfoComputation(IntPtr argCOcrContext, FontInfoComputation evFontInfoComputation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern FontInfoComputation COcrContext_GetFontInfoComputation(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_SetCharacterSet(IntPtr argCOcrContext, IntPtr strCharacterSet, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrContext_GetCharacterSet(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrContext_SetTextType(IntPtr argCOcrContext, TextType evTextType, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern TextType COcrContext_GetTextType(IntPtr argCOcrContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int COcrContext_IsEqual(IntPtr argCOcrContext, IntPtr argOcrContext, ref idrs_exception pargException);

    /// <summary>
    /// Adopts an existing native pointer. With isFromCreate left false the pointer counts as
    /// borrowed, so Destroy will not free it.
    /// </summary>
    internal WGOcrContext(IntPtr ptr, bool isFromCreate = false)
    {
        WrapperGlue.SetDllImportResolver();

        this.m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal IntPtr Create(Language lLanguage)
    {
        idrs_exception idrsException = new idrs_exception();
        // The ownership flag is cleared before the native call. If creation fails and the
        // exception below is thrown, Destroy then will not try to free whatever pointer the failed
        // call left in m_classPointer.
        this.m_isClassPointerFromCreate = false;
        this.m_classPointer = COcrContext_Create(lLanguage, ref idrsException);
        // Only positive error codes count as failures; zero and negative codes let the method
        // return normally.
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // Reached only after a successful call, so the handle is marked owned and Destroy will
        // free it.
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    /// <summary>
    /// Works like the single-language overload but passes the native pointer behind a
    /// CIDRSObjArray. A null array throws NullReferenceException from GetPointer before the native
    /// call runs.
    /// </summary>
    internal IntPtr Create(CIDRSObjArray<Language> xlLanguages)
    {
        idrs_exception idrsException = new idrs_exception();
        this.m_isClassPointerFromCreate = false;
        this.m_classPointer = COcrContext_Create2(xlLanguages.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    /// <summary>
    /// Passes the managed array together with its length as the count, so a two-element array
    /// arrives as count 2 and an empty one as count 0. A null array throws NullReferenceException
    /// while the count is evaluated, before the native call and with m_classPointer unchanged.
    /// </summary>
    internal IntPtr Create(Language[] xlLanguages)
    {
        idrs_exception idrsException = new idrs_exception();
        this.m_isClassPointerFromCreate = false;
        this.m_classPointer = COcrContext_Create3(xlLanguages, (UInt32)xlLanguages.Length, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    /// <summary>
    /// Each call receives an array pointer that this method must either wrap into the cache or free
    /// immediately, so the caller always gets the cached wrapper back.
    /// </summary>
    internal CIDRSObjArray<Language> GetLanguages()
    {
        idrs_exception idrsException = new idrs_exception();
        IntPtr pointer = COcrContext_GetLanguages(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // On the first call the returned pointer is wrapped and cached, with true passed as the
        // second CIDRSObjArray constructor argument.
        if (this.m_objarrGetLanguages == null)
            this.m_objarrGetLanguages = new CIDRSObjArray<Language>(pointer, true);
        else if (this.m_objarrGetLanguages.IsArrayPtrDifferent(pointer))
        {
            CIDRSObjArray<Language> objArray = new CIDRSObjArray<Language>(pointer, true);

            {
                this.m_objarrGetLanguages = objArray;

            }
        }
        else
        {
            // Otherwise the pointer matches the cached wrapper, so this extra native array handle
            // is destroyed and the existing wrapper is returned. If the destroy reports an error,
            // the exception is thrown with the cache unchanged.
            ArrayInterface_Destroy(pointer, ref idrsException);
            if (idrsException.ErrorCode > 0)
                throw new CIDRSException(idrsException);
        }

        return this.m_objarrGetLanguages;
    }

    internal void SetLanguages(CIDRSObjArray<Language> argLanguages)
    {
        idrs_exception idrsException = new idrs_exception();
        // Only the array's pointer is passed. A null argument throws NullReferenceException from
        // GetPointer.
        COcrContext_SetLanguages(this.m_classPointer, argLanguages.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal void SetTextDetectionSensivity(TextDetectionSensivity evTextDetectionSensivity)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrContext_SetTextDetectionSensivity(this.m_classPointer, evTextDetectionSensivity, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal TextDetectionSensivity GetTextDetectionSensivity()
    {
        idrs_exception idrsException = new idrs_exception();
        TextDetectionSensivity result = COcrContext_GetTextDetectionSensivity(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal void SetFontInfoComputation(FontInfoComputation evFontInfoComputation)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrContext_SetFontInfoComputation(this.m_classPointer, evFontInfoComputation, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal FontInfoComputation GetFontInfoComputation()
    {
        idrs_exception idrsException = new idrs_exception();
        FontInfoComputation result = COcrContext_GetFontInfoComputation(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal void SetCharacterSet(string strCharacterSet)
    {
        idrs_exception idrsException = new idrs_exception();
        // The string is converted into a WGidrs_string for the call and disposed when the using
        // block ends, including when the error check below throws.
        using (WGidrs_string strCharacterSetArg = new WGidrs_string(strCharacterSet))
        {
            COcrContext_SetCharacterSet(this.m_classPointer, strCharacterSetArg.GetPointer(), ref idrsException);
            if (idrsException.ErrorCode > 0)
                throw new CIDRSException(idrsException);
        }
    }

    /// <summary>
    /// If the native call reports an error, the returned pointer is never wrapped. Otherwise it is
    /// wrapped with true as the second argument and read through GetBuffer, and the using block
    /// disposes the wrapper after the result is taken.
    /// </summary>
    internal String GetCharacterSet()
    {
        idrs_exception idrsException = new idrs_exception();
        IntPtr pointer = COcrContext_GetCharacterSet(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        using (WGidrs_string strCharacterSet = new WGidrs_string(pointer, true))
        {
            return strCharacterSet.GetBuffer();
        }
    }

    internal void SetTextType(TextType evTextType)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrContext_SetTextType(this.m_classPointer, evTextType, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal TextType GetTextType()
    {
        idrs_exception idrsException = new idrs_exception();
        TextType result = COcrContext_GetTextType(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal Boolean IsEqual(COcrContext argOcrContext)
    {
        idrs_exception idrsException = new idrs_exception();
        // A null argument is sent as IntPtr.Zero. The native int result maps to true for any
        // nonzero value and to false for zero.
        int result = COcrContext_IsEqual(this.m_classPointer, argOcrContext == null ? IntPtr.Zero : argOcrContext.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        if (result != 0)
            return true;
        return false;
    }

    /// <summary>
    /// Sets no pointer; Create or SetPointer must supply one before the getters and setters are
    /// used.
    /// </summary>
    internal WGOcrContext()
    {
        WrapperGlue.SetDllImportResolver();
    }

    internal void Destroy()
    {
        // Only owned, non-zero handles are freed, so calling this on an adopted pointer, or a
        // second time, returns without touching native code.
        if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            return;
        // The cached language wrapper is disposed before the context it came from is destroyed.
        if(this.m_objarrGetLanguages != null)
            this.m_objarrGetLanguages.Dispose();
        idrs_exception idrsException = new idrs_exception();
        COcrContext_Destroy(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // Zeroing the pointer makes a repeated Destroy return early. If the native destroy reports
        // an error, the exception propagates and the pointer is kept.
        this.m_classPointer = IntPtr.Zero;
    }

        public void Dispose()
        {
            // If Destroy throws, GC.SuppressFinalize is not reached.
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// Adopting a pointer clears ownership, so Destroy leaves this pointer alive. A handle set
        /// by Create before this call is then not freed by Destroy either.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }
    }
}
