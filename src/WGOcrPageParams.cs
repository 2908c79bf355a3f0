/*
 * Wraps a native OCR page parameter object, reading and writing whether a background image is
 * computed, whether empty form fields are detected, the table detection mode and the attached OCR
 * context. Boolean settings cross the native boundary as ints: they are sent as 1 or 0 and read
 * back as true for any nonzero value. Both Create overloads mark the handle as owned, while the
 * pointer constructor and SetPointer leave it unowned unless isFromCreate is true, and Destroy
 * frees only owned handles. Every native call reports failure through an idrs_exception, which
 * becomes a CIDRSException when its ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

namespace IDRSNET
{
    internal class WGOcrPageParams : WrapperGlue, IDisposable
    {
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrPageParams_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrPageParams_Create2(IntPtr argContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrPageParams_Destroy(IntPtr argCOcrPageParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int COcrPageParams_GetComputeBackgroundImage(IntPtr argCOcrPageParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrPageParams_SetComputeBackgroundImage(IntPtr argCOcrPageParams, int bComputeBackgroundImage, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int COcrPageParams_GetDetectEmptyFormFields(IntPtr argCOcrPageParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrPageParams_SetDetectEmptyFormFields(IntPtr argCOcrPageParams, int bDetectEmptyFormFields, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrPageParams_GetContext(IntPtr argCOcrPageParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrPageParams_SetContext(IntPtr argCOcrPageParams, IntPtr argContext, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern TableDetectionMode COcrPageParams_GetTableDetectionMode(IntPtr argCOcrPageParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrPageParams_SetTableDetectionMode(IntPtr argCOcrPageParams, TableDetectionMode evTableDetection, ref idrs_exception pargException);

    /// <summary>
    /// With isFromCreate left false, the adopted pointer is not freed by Destroy.
    /// </summary>
    internal WGOcrPageParams(IntPtr ptr, bool isFromCreate = false)
    {
        WrapperGlue.SetDllImportResolver();

        this.m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal IntPtr Create()
    {
        idrs_exception idrsException = new idrs_exception();
        // Ownership is cleared before the native call, so a failed creation that throws below
        // leaves the handle marked as not owned.
        this.m_isClassPointerFromCreate = false;
        this.m_classPointer = COcrPageParams_Create(ref idrsException);
        // Only positive error codes throw; zero and negative codes count as success.
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // Set only after the error check passes.
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    internal IntPtr Create(COcrContext argContext)
    {
        idrs_exception idrsException = new idrs_exception();
        this.m_isClassPointerFromCreate = false;
        // A null context is passed to the native create call as IntPtr.Zero.
        this.m_classPointer = COcrPageParams_Create2(argContext == null ? IntPtr.Zero : argContext.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    internal Boolean GetComputeBackgroundImage()
    {
        idrs_exception idrsException = new idrs_exception();
        int result = COcrPageParams_GetComputeBackgroundImage(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // Any nonzero native result maps to true; only zero gives false.
        if (result != 0)
            return true;
        return false;
    }

    internal void SetComputeBackgroundImage(bool bComputeBackgroundImage)
    {
        idrs_exception idrsException = new idrs_exception();
        // The bool is sent as 1 for true and 0 for false.
        COcrPageParams_SetComputeBackgroundImage(this.m_classPointer, bComputeBackgroundImage ? 1 : 0, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal Boolean GetDetectEmptyFormFields()
    {
        idrs_exception idrsException = new idrs_exception();
        int result = COcrPageParams_GetDetectEmptyFormFields(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        if (result != 0)
            return true;
        return false;
    }

    internal void SetDetectEmptyFormFields(bool bDetectEmptyFormFields)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrPageParams_SetDetectEmptyFormFields(this.m_classPointer, bDetectEmptyFormFields ? 1 : 0, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    /// <summary>
    /// The returned pointer is wrapped in a COcrContext, with true as the second constructor
    /// argument, before it is tested. The wrapper therefore exists even when the native side
    /// reports a null object.
    /// </summary>
    internal COcrContext GetContext()
    {
        idrs_exception idrsException = new idrs_exception();
        IntPtr pointer = COcrPageParams_GetContext(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        COcrContext cObject = new COcrContext(pointer, true);
        // When IsNullObject returns 1, the wrapper is disposed and null is returned; any other
        // return value hands the wrapper to the caller.
        if (IsNullObject(pointer) == 1)
        {
            cObject.Dispose();
            return null;
        }
        return cObject;
    }

    internal void SetContext(COcrContext argContext)
    {
        idrs_exception idrsException = new idrs_exception();
        // A null context is sent as IntPtr.Zero.
        COcrPageParams_SetContext(this.m_classPointer, argContext == null ? IntPtr.Zero : argContext.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    internal TableDetectionMode GetTableDetectionMode()
    {
        idrs_exception idrsException = new idrs_exception();
        TableDetectionMode result = COcrPageParams_GetTableDetectionMode(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        return result;
    }

    internal void SetTableDetectionMode(TableDetectionMode evTableDetection)
    {
        idrs_exception idrsException = new idrs_exception();
        COcrPageParams_SetTableDetectionMode(this.m_classPointer, evTableDetection, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    /// <summary>
    /// Sets no pointer; Create or SetPointer must supply one before the getters and setters are
    /// used.
    /// </summary>
    internal WGOcrPageParams()
    {
        WrapperGlue.SetDllImportResolver();
    }

    internal void Destroy()
    {
        // Returns without native calls for unowned or zero handles. After a successful destroy the
        // pointer is zeroed so a second call also returns early, while a native error throws and
        // keeps the pointer.
        if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            return;
        idrs_exception idrsException = new idrs_exception();
        COcrPageParams_Destroy(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_classPointer = IntPtr.Zero;
    }

        public void Dispose()
        {
            // If Destroy throws, finalization is not suppressed.
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// Clears ownership, so Destroy will not free the adopted pointer.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }
    }
}
