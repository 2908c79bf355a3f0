/*
 * Wraps a native OCR parameter object, reading its recognition type and reading and writing its
 * threading mode and work depth through idrsc16.dll. The class has no Create or Destroy, so it
 * works only on pointers given to its constructor or SetPointer. Its Dispose only suppresses
 * finalization and calls no native code. Each native call throws CIDRSException when the returned
 * idrs_exception has a positive ErrorCode.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

namespace IDRSNET
{
    internal class WGOcrParams : WrapperGlue, IDisposable
    {
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern RecognitionType COcrParams_GetType(IntPtr argCOcrParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern ThreadingMode COcrParams_GetThreadingMode(IntPtr argCOcrParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrParams_SetThreadingMode(IntPtr argCOcrParams, ThreadingMode evThreadingMode, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Workdepth COcrParams_GetWorkdepth(IntPtr argCOcrParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrParams_SetWorkdepth(IntPtr argCOcrParams, Workdepth evWorkdepth, ref idrs_exception pargException);

    /// <summary>
    /// isFromCreate is stored in the shared ownership flag, though no method in this class frees
    /// the pointer.
    /// </summary>
    internal WGOcrParams(IntPtr ptr, bool isFromCreate = false)
    {
        WrapperGlue.SetDllImportResolver();

        this.m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    /// <summary>
    /// Declared without new, this hides object.GetType for calls made through a WGOcrParams
    /// reference. A call through an object reference still returns the runtime Type.
    /// </summary>
    internal RecognitionType GetType()
    {
        idrs_exception idrsException = new idrs_exception();
        RecognitionType result = COcrParams_GetType(this.m_classPointer, ref idrsException);
        // Only a positive error code throws; the enum result is returned as the native side gave
        // it.
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal ThreadingMode GetThreadingMode()
    {
        idrs_exception idrsException = new idrs_exception();
        ThreadingMode result = COcrParams_GetThreadingMode(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal void SetThreadingMode(ThreadingMode evThreadingMode)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrParams_SetThreadingMode(this.m_classPointer, evThreadingMode, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal Workdepth GetWorkdepth()
    {
        idrs_exception idrsException = new idrs_exception();
        Workdepth result = COcrParams_GetWorkdepth(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal void SetWorkdepth(Workdepth evWorkdepth)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrParams_SetWorkdepth(this.m_classPointer, evWorkdepth, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    /// <summary>
    /// Sets no pointer; SetPointer must supply one before the getters and setters are used.
    /// </summary>
    internal WGOcrParams()
    {
        WrapperGlue.SetDllImportResolver();
    }

        /// <summary>
        /// Frees no native memory; m_classPointer is left as it was.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// Marks the adopted pointer as not owned.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }
    }
}
