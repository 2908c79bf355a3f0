/*
 * Bridges a managed IFontDataProviderCallback to native code. The constructor builds a native
 * callback object around this helper's GetFontData. When native code calls back, GetFontData
 * converts the name pointers and int flags into managed values, calls the user's implementation,
 * and returns its bool as 1 or 0. Destroy releases the native callback object and is reached from
 * both Dispose and the finalizer.
 */
using System;
using System.IO;

namespace IDRSNET
{
    internal class WGFontDataProviderCallbackHelper : IDisposable
    {
        private WGFontDataProviderCallback m_wgFontDataProviderCallback;
        private IFontDataProviderCallback m_objUserFontDataProviderCallback;
        /// <summary>
        /// Holds the delegate that was given to the native side, so the garbage collector does not
        /// reclaim it while this helper is alive.
        /// </summary>
        private WGFontDataProviderCallback.PtrGetFontDataFn m_ptrGetFontDataFn;

        internal WGFontDataProviderCallbackHelper(IFontDataProviderCallback argFontDataProviderCallback)
        {
            m_wgFontDataProviderCallback = new WGFontDataProviderCallback();
            // The delegate is stored in the field before Create, so the same referenced instance
            // is the one handed to native code.
            m_ptrGetFontDataFn = GetFontData;
            m_wgFontDataProviderCallback.Create(m_ptrGetFontDataFn);
            m_objUserFontDataProviderCallback = argFontDataProviderCallback;
        }

        ~WGFontDataProviderCallbackHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            m_wgFontDataProviderCallback.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_wgFontDataProviderCallback.GetPointer();
        }

        /// <summary>
        /// Returns an int for native code: if the user callback returns true, for example with
        /// bBold 1 and bItalic 0 passed as true and false, the result is 1; if it returns false,
        /// the result is 0.
        /// </summary>
        internal int GetFontData(IntPtr ptrFontPostScriptName, IntPtr ptrFontFamilyName, int bBold, int bItalic, IntPtr argOutputStream)
        {
            // The name pointers are wrapped with the flag false, unlike the password getters, and
            // are read only for the duration of this call.
            WGidrs_string wGidrs_string_PostScriptName = new WGidrs_string(ptrFontPostScriptName, false);
            WGidrs_string wGidrs_string_FamilyName = new WGidrs_string(ptrFontFamilyName, false);
            
            if (!m_objUserFontDataProviderCallback.GetFontData(
                wGidrs_string_PostScriptName.GetBuffer(),
                wGidrs_string_FamilyName.GetBuffer(),
                bBold != 0 ? true : false,
                bItalic != 0 ? true : false, 
                new WGStreamImplement(argOutputStream)))
                return 0;

            return 1;
        }
    }
}
