using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    // WGImageOperation is the Wrapper Class for CImageOperation.
    internal class WGImageOperation : WrapperGlue, IDisposable
    {

        // The IsNullObject function tests for valid objects.
        //
        // Parameters:
        //  - argCObjPtr: WGImageOperation class reference.
        //
        // Return Value: 
        //  - **int**
        // Returns 1 if the reference is pointing to null or something which is not a valid WGImageOperation class object.
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);


        // The class constructor which is a wrapper for the CImageOperation_Create function.
        internal WGImageOperation(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            // The ownership flag is stored, but nothing in this class reads it.
            m_isClassPointerFromCreate = isFromCreate;
        }



        internal WGImageOperation()
        {
            WrapperGlue.SetDllImportResolver();
        }
        /// <summary>
        /// Dispose frees no native object and only suppresses finalization. The class has no
        /// Destroy, so whoever owns the pointer must release it.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return (m_classPointer);
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }
    }
}
