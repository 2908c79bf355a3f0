/*
 * Wraps a native imaging library's logger and image objects through P/Invoke entry points. Each
 * wrapper keeps a raw native pointer and a flag saying whether this wrapper created it, and
 * Destroy frees the native object only when that flag is set. Every native call receives an
 * idrs_exception struct by reference, and the wrapper turns a positive ErrorCode into a
 * CIDRSException. Methods that get an object pointer back wrap it in a managed class first. They
 * then ask IsNullObject about it and hand back null instead of a wrapper when the native side
 * reports a null object.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace IDRSNET
{
    // ReSharper disable InconsistentNaming


    internal class WGLogger : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Only installs the import resolver, so the wrapper has no native logger until Create is
        /// called.
        /// </summary>
        internal WGLogger()
        {
            WrapperGlue.SetDllImportResolver();
        }
        /// <summary>
        /// Wraps an existing native logger; isFromCreate decides whether Destroy will free it, so
        /// pass true only when this wrapper should own the pointer.
        /// </summary>
        internal WGLogger(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Hands the managed callback to the native side and stores the returned logger pointer.
        /// The delegate must stay reachable for as long as the native logger may call it, since a
        /// marshaled function pointer does not keep its delegate alive.
        /// </summary>
        internal void Create(PtrOnReceivedMessageFn ptrOnReceivedMessageFn)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            // Cleared before the call and set only after the error check passes, so a failed
            // create leaves Destroy with nothing to free.
            m_isClassPointerFromCreate = false;
            m_classPointer = WNILogger_Create(ptrOnReceivedMessageFn, ref exception);
            // Only a positive ErrorCode counts as failure; zero or negative codes let the method
            // carry on normally, and the same test is used after every native call in this code.
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            // Skips borrowed pointers and already-destroyed ones, so calling Destroy twice, or on
            // a wrapper built around someone else's pointer, does nothing.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero) 
                return;

            idrs_exception exception;
            exception = new idrs_exception();
            WNILogger_Destroy(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Zeroed only after a successful native destroy; when ErrorCode is positive the
            // exception is thrown first and the pointer stays set.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // Tells the runtime not to run a finalizer for this instance; if Destroy throws, this
            // line is not reached.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Sends a message through the native logger that m_classPointer points to, so Create or a
        /// pointer-taking constructor must have run first.
        /// </summary>
        internal void OnReceivedMessage(SeverityLevel evSeverityLevel,string strMessage )
        {
            idrs_exception exception = new idrs_exception();
            // The WGidrs_string pointer is usable only inside this using block, so the native call
            // has to finish before the block disposes it.
            using (WGidrs_string strMessageLocal = new WGidrs_string(strMessage))
            {
                WNILogger_OnReceivedMessage(m_classPointer,
                   evSeverityLevel,
                   strMessageLocal.GetPointer(),
                   ref exception);
                if (exception.ErrorCode > 0)
                    throw new CIDRSException(exception);

            }
        }

        /// <summary>
        /// Errors come back through pargException rather than the return value, so the returned
        /// pointer is only trusted after the ErrorCode check.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "ILogger_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNILogger_Create(
             [MarshalAs(UnmanagedType.FunctionPtr)] PtrOnReceivedMessageFn ptrOnReceivedMessageFn,
         ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "ILogger_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNILogger_Destroy(
            IntPtr argLogger,
        ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject (IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "ArrayInterface_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(
            IntPtr pargArray,

        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "ILogger_OnReceivedMessage", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNILogger_OnReceivedMessage(
            IntPtr argILogger,
             SeverityLevel evSeverityLevel,
             IntPtr strMessage,
        ref idrs_exception pargException);



        /// <summary>
        /// Cdecl signature the native logger calls back with; strMessage arrives as a raw pointer,
        /// so the callback has to convert it to a string itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]

        public delegate void PtrOnReceivedMessageFn(
            SeverityLevel evSeverityLevel,
          IntPtr strMessage
           );

    }

    /// <summary>
    /// Holds a native image pointer under the same ownership rules as WGLogger; each Create
    /// overload replaces the pointer, marks it as created here and also returns it.
    /// </summary>
    internal class WGImage : WrapperGlue, IDisposable
    {
        internal WGImage(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }
        /// <summary>
        /// Creates a native image tied to argIDRS; a null argIDRS is passed on as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = WNIImage_Create(
            argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(),
            ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Creates a native image and sets its width, height, color mode and resolution in one
        /// native call, with the same flag steps as the first overload.
        /// </summary>
        internal IntPtr Create(CIDRS argIDRS, UInt32 uiWidth, UInt32 uiHeight, ColorMode colorMode, UInt32 uiResolution)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = WNIImage_Create2(
            argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(),
            uiWidth,
            uiHeight,
            colorMode,
            uiResolution,
            ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }


        /// <summary>
        /// Builds a new native image from argImage's pointer; a null argImage becomes IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(CImage argImage)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = WNIImage_Create3(
            argImage == null ? IntPtr.Zero : argImage.GetPointer(),
            ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Works on the image already held in m_classPointer, so a Create overload or a
        /// pointer-taking constructor must have supplied it first.
        /// </summary>
        internal void CreateBitmap(UInt32 uiWidth, UInt32 uiHeight, ColorMode colorMode, UInt32 uiResolution)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            WNIImage_CreateBitmap(m_classPointer,
             uiWidth,
             uiHeight,
             colorMode,
             uiResolution,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        /// <summary>
        /// Same as the other CreateBitmap, except the native call also receives the pointer of a
        /// WGLineReaderHelper built around lrLineReader.
        /// </summary>
        internal void CreateBitmap(UInt32 uiWidth, UInt32 uiHeight, ColorMode colorMode, UInt32 uiResolution,ILineReader lrLineReader)
        {
            using (WGLineReaderHelper lrLineReaderLocal = new WGLineReaderHelper(lrLineReader))
            {
                idrs_exception exception;
                exception = new idrs_exception();
                WNIImage_CreateBitmap2(m_classPointer,
                 uiWidth,
                 uiHeight,
                 colorMode,
                 uiResolution,
                 lrLineReaderLocal.GetPointer(),
                 ref exception);
                if (exception.ErrorCode > 0)
                    throw new CIDRSException(exception);
                // Keeps the helper reachable until the native call has returned, so it cannot be
                // collected mid-call; the using block disposes it afterwards.
                GC.KeepAlive(lrLineReaderLocal);
            }
        }

        /// <summary>
        /// Asks the native side for a copy of this image and wraps the returned pointer in a new
        /// CImage, passing true as the second constructor argument.
        /// </summary>
        internal CImage Clone()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            IntPtr returnV = WNIImage_Clone(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);

            var i = new CImage(returnV, true);
            // A pointer that the native side reports as a null object does not come back as a
            // usable image: the wrapper is disposed and null is returned, so callers must check
            // for null.
            if (IsNullObject(returnV) == 1)
            {
                i.Dispose();
                i = null;
            }
            return i;
        }

        /// <summary>
        /// Each getter from here on reads one value from the native image and throws when ErrorCode
        /// is positive; nothing is cached on the managed side.
        /// </summary>
        internal UInt32 GetWidth()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetWidth(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        internal UInt32 GetHeight()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetHeight(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        internal UInt32 GetByteWidth()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetByteWidth(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        internal UInt32 GetImageSize()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetImageSize(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        internal UInt32 GetResolution()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetResolution(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        internal UInt32 GetBitsPerPixel()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            UInt32 returnV = WNIImage_GetBitsPerPixel(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        /// <summary>
        /// Writes the value to the native image only, so a later GetResolution reads it back from
        /// the native side.
        /// </summary>
        internal void SetResolution(UInt32 uiResolution)
        {
            idrs_exception exception;
            exception = new idrs_exception();
            WNIImage_SetResolution(m_classPointer,
             uiResolution,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);

        }

        /// <summary>
        /// Follows the same wrap-then-check pattern as Clone, so a null-object result is disposed
        /// and returned as null.
        /// </summary>
        internal CImagePixels GetImagePixels()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            IntPtr returnV = WNIImage_GetImagePixels(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);

            var i = new CImagePixels(returnV, true);
            if (IsNullObject(returnV) == 1)
            {
                i.Dispose();
                i = null;
            }
            return i;
        }

        internal ColorMode GetColorMode()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            ColorMode returnV = WNIImage_GetColorMode(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return returnV;
        }

        /// <summary>
        /// Returns the CIDRS that the native image reports, wrapped with true as the second
        /// argument, or null when the native side returns a null object.
        /// </summary>
        internal CIDRS GetIDRS()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            IntPtr returnV = WNIImage_GetIDRS(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);

            var i = new CIDRS(returnV, true);
            if (IsNullObject(returnV) == 1)
            {
                i.Dispose();
                i = null;
            }
            return i;
        }

        internal bool IsDefaultResolution()
        {
            idrs_exception exception;
            exception = new idrs_exception();
            Int32 returnV = WNIImage_IsDefaultResolution(m_classPointer,
             ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Any nonzero native result maps to true, so 1 and -1 both give true and only 0 gives
            // false.
            if (returnV != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Every entry point below takes the image pointer first and the exception struct last,
        /// which matches the Cdecl signatures declared here.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CImage_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_Create(
            IntPtr argIDRS,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_Create2", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_Create2(
            IntPtr argIDRS,
             UInt32 uiWidth,
             UInt32 uiHeight,
             ColorMode colorMode,
             UInt32 uiResolution,
        ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CImage_Create3", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_Create3(
            IntPtr argImage,
        ref idrs_exception pargException);


        /// <summary>
        /// Called only from Destroy, and only for pointers this wrapper created.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CImage_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNIImage_Destroy(IntPtr argCImage,
       ref idrs_exception pargException);

        /// <summary>
        /// Clone, GetImagePixels and GetIDRS compare the result against exactly 1, so any other
        /// value is treated as a real object.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "CImage_CreateBitmap", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNIImage_CreateBitmap(
            IntPtr argCImage,
             UInt32 uiWidth,
             UInt32 uiHeight,
             ColorMode colorMode,
             UInt32 uiResolution,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_CreateBitmap2", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNIImage_CreateBitmap2(
            IntPtr argCImage,
             UInt32 uiWidth,
             UInt32 uiHeight,
             ColorMode colorMode,
             UInt32 uiResolution,
             IntPtr lrLineReader,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_Clone", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_Clone(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetWidth(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetHeight", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetHeight(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetByteWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetByteWidth(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetImageSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetImageSize(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetResolution", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetResolution(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetBitsPerPixel", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 WNIImage_GetBitsPerPixel(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_SetResolution", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WNIImage_SetResolution(
            IntPtr argCImage,
             UInt32 uiResolution,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetImagePixels", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_GetImagePixels(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetColorMode", CallingConvention = CallingConvention.Cdecl)]
        private static extern ColorMode WNIImage_GetColorMode(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_GetIDRS", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr WNIImage_GetIDRS(
            IntPtr argCImage,
        ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CImage_IsDefaultResolution", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 WNIImage_IsDefaultResolution(
            IntPtr argCImage,
        ref idrs_exception pargException);
        /// <summary>
        /// Leaves the wrapper without a native image until a Create overload or SetPointer supplies
        /// one.
        /// </summary>
        internal WGImage()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Same guard as the logger's Destroy: borrowed or already-zeroed pointers are left
            // alone, which makes repeated calls harmless.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero) 
                return;

            idrs_exception exception;
            exception = new idrs_exception();
            WNIImage_Destroy(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Reached only when ErrorCode is not positive, so a failed native destroy keeps the
            // pointer.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Destroys the native image first; if Destroy throws, SuppressFinalize is skipped.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Hands out the raw pointer without changing who owns it; Destroy later resets the field
        /// to IntPtr.Zero, but copies taken here keep the old value.
        /// </summary>
        internal IntPtr GetPointer() {  return m_classPointer; }
        /// <summary>
        /// Replaces the pointer and marks it as not created here, so Destroy will leave it alone.
        /// An old pointer this wrapper created is not destroyed by this call, so call Destroy first
        /// if that is wanted.
        /// </summary>
        internal void SetPointer(IntPtr ptr) { m_classPointer=ptr; m_isClassPointerFromCreate=false; }
    }

    // ReSharper restore InconsistentNaming
}
