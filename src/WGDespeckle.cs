/*
 * Wraps a native despeckle object behind the inherited handle m_classPointer and forwards settings
 * and despeckle runs to native code. The settings are maximum speckle size, dilatation, despeckle
 * type and callback, and a run works on a CImage with or without a CPolygon. Every native call
 * gets a fresh idrs_exception by reference, and a positive ErrorCode afterwards is rethrown as
 * CIDRSException. The handle must come from Create, the pointer constructor or SetPointer before
 * other calls, and m_isClassPointerFromCreate decides whether Destroy frees it. A managed blob
 * test is installed through a WGDespeckleCallbackHelper kept in a field, which both Destroy and
 * each new SetDespeckleCallback release.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDespeckle : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Holds the helper whose pointer was last handed to the native setter, keeping its
        /// delegate reachable while native code may call it.
        /// </summary>
        WGDespeckleCallbackHelper m_objDespeckleCallbackHelper;

        #region Import C/C++ Functions

        /// <summary>
        /// Every import uses Cdecl and, except IsNullObject, takes a trailing idrs_exception by
        /// reference whose ErrorCode the wrappers read right after the call.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDespeckle_Create([In] IntPtr argIDRS,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_Destroy([In] IntPtr argCDespeckle,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject([In] IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_Despeckle([In] IntPtr argCDespeckle,
                                                  [In] IntPtr argImage,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_Despeckle2([In] IntPtr argCDespeckle,
                                                  [In] IntPtr argImage,
                                                  [In] IntPtr argPolygon,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_SetSpeckleMaxSize([In] IntPtr argCDespeckle,
                                                  UInt32 uiSpeckleMaxSize,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CDespeckle_GetSpeckleMaxSize([In] IntPtr argCDespeckle,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_SetDilatation([In] IntPtr argCDespeckle,
                                                  UInt32 uiDilatation,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CDespeckle_GetDilatation([In] IntPtr argCDespeckle,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_SetDespeckleType([In] IntPtr argCDespeckle,
                                                  DespeckleType evDespeckleType,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern DespeckleType CDespeckle_GetDespeckleType([In] IntPtr argCDespeckle,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDespeckle_GetDespeckleCallback([In] IntPtr argCDespeckle,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDespeckle_SetDespeckleCallback([In] IntPtr argCDespeckle,
                                                  [In] IntPtr pDespeckleCallback,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);


        #endregion Import C/C++ Functions

        /// <summary>
        /// Adopts an existing native pointer; with the default isFromCreate of false, Destroy
        /// leaves that native object alone.
        /// </summary>
        internal WGDespeckle(IntPtr ptr, Boolean isFromCreate = false)
        {
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception pargException = new idrs_exception();

            // The flag is cleared before the native call so that, if creation reports an error and
            // throws, Destroy will not free whatever pointer came back.
            m_isClassPointerFromCreate = false;

            // A null CIDRS is sent as IntPtr.Zero, and the native side decides whether that is an
            // error.
            m_classPointer = CDespeckle_Create((null != argIDRS) ? argIDRS.GetPointer() : IntPtr.Zero,
                                               ref pargException);
            // Only a positive ErrorCode counts as failure; zero or a negative code lets the result
            // through.
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

            // Ownership is claimed only after a successful call, so Destroy later frees this
            // object.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        internal void Despeckle(CImage argImage)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDespeckle_Despeckle(m_classPointer,
                                 (null != argImage) ? argImage.GetPointer() : IntPtr.Zero,
                                 ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Maps to the separate native entry CDespeckle_Despeckle2, adding a polygon handle; a null
        /// image or polygon is sent as IntPtr.Zero.
        /// </summary>
        internal void Despeckle(CImage argImage, CPolygon argPolygon)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDespeckle_Despeckle2(m_classPointer,
                                 (null != argImage) ? argImage.GetPointer() : IntPtr.Zero,
                                 (null != argPolygon) ? argPolygon.GetPointer() : IntPtr.Zero,
                                 ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// The value passes through with no managed range check, so any limit shows up only as a
        /// native error code.
        /// </summary>
        internal void SetSpeckleMaxSize(UInt32 uiSpeckleMaxSize)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDespeckle_SetSpeckleMaxSize(m_classPointer,
                                         uiSpeckleMaxSize,
                                         ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Reads the value from the native object, not from a managed copy.
        /// </summary>
        internal UInt32 GetSpeckleMaxSize()
        {
            idrs_exception pargException = new idrs_exception();
            
            UInt32 uiSpeckleMaxSize = CDespeckle_GetSpeckleMaxSize(m_classPointer,
                                                                   ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return uiSpeckleMaxSize;
        }
        internal void SetDilatation(UInt32 uiDilatation)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDespeckle_SetDilatation(m_classPointer,
                                     uiDilatation,
                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        internal UInt32 GetDilatation()
        {
            idrs_exception pargException = new idrs_exception();
            
            UInt32 uiDilatation = CDespeckle_GetDilatation(m_classPointer,
                                                           ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return uiDilatation;
        }
        /// <summary>
        /// The enum is marshalled as its underlying integer, so its managed values must match the
        /// native ones.
        /// </summary>
        internal void SetDespeckleType(DespeckleType evDespeckleType)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDespeckle_SetDespeckleType(m_classPointer,
                                        evDespeckleType,
                                        ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        internal DespeckleType GetDespeckleType()
        {
            idrs_exception pargException = new idrs_exception();
            
            DespeckleType evDespeckleType = CDespeckle_GetDespeckleType(m_classPointer,
                                                                        ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return evDespeckleType;
        }
        /// <summary>
        /// Each call builds a new WGDespeckleCallbackImplement around the native pointer with
        /// isFromCreate false, so the result is never the same object passed to
        /// SetDespeckleCallback.
        /// </summary>
        internal IDespeckleCallback GetDespeckleCallback()
        {
            idrs_exception pargException = new idrs_exception();
            
            IntPtr pDespeckleCallback = CDespeckle_GetDespeckleCallback(m_classPointer,
                                                                        ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return new WGDespeckleCallbackImplement(pDespeckleCallback, false);
        }
        internal void SetDespeckleCallback(IDespeckleCallback pDespeckleCallback)
        {
            // The previous helper is destroyed before the new one is built, so only one helper is
            // attached at a time.
            if (null != m_objDespeckleCallbackHelper)
            {
                m_objDespeckleCallbackHelper.Destroy();
                m_objDespeckleCallbackHelper = null;
            }
            // A null callback still gets a helper, whose RemoveBlobTest then answers 0 for every
            // blob.
            m_objDespeckleCallbackHelper = new WGDespeckleCallbackHelper(pDespeckleCallback);
        
            idrs_exception pargException = new idrs_exception();
                        
            // If this call fails, the new helper stays in the field and is released by the next
            // SetDespeckleCallback or by Destroy.
            CDespeckle_SetDespeckleCallback(m_classPointer,
                                            m_objDespeckleCallbackHelper.GetPointer(),
                                            ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }

        /// <summary>
        /// Only prepares import resolution; the handle is set later by Create or SetPointer.
        /// </summary>
        internal WGDespeckle()
        {
            SetDllImportResolver();
        }
       
       /// <summary>
       /// Releases the callback helper first, even when this wrapper does not own the native
       /// object.
       /// </summary>
       internal void Destroy()
        {
            if (null != m_objDespeckleCallbackHelper)
            {
                m_objDespeckleCallbackHelper.Dispose();
                m_objDespeckleCallbackHelper = null;
            }
            // Adopted pointers (flag false) and already cleared ones (zero) return here, which
            // makes a second Destroy a no-op.
            if (false == m_isClassPointerFromCreate || IntPtr.Zero == m_classPointer)
                return;

            idrs_exception pargException = new idrs_exception();
            CDespeckle_Destroy(m_classPointer, ref pargException);
            // On a native error the throw happens before the handle is zeroed, so m_classPointer
            // keeps its value.
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// If Destroy throws, SuppressFinalize is not reached.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the raw handle without passing on ownership.
        /// </summary>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Replaces the handle without destroying the previous one and marks the new one as not
        /// owned, so Destroy leaves it alone.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
