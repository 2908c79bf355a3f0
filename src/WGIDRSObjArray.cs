/*
 * Wraps one native array handle behind a single managed class that serves many element kinds, and
 * picks the matching native export by comparing a Type or the generic T against each supported
 * kind. Elements fall into two groups. Handle objects (CIDRSObj subclasses and the two barcode
 * callback interfaces) cross as pointers through the shared GetAt, SetAt, AddTail and InsertAt
 * exports. Plain values (enums, points, language candidates) use typed exports instead. An
 * instance either wraps a pointer given to its internal constructor or gets one from Create, and
 * Destroy releases only a pointer it owns. Every native call reports failure through an
 * idrs_exception filled by reference, which the wrappers turn into a CIDRSException when ErrorCode
 * is positive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
namespace IDRSNET
{
    /// <summary>
    /// m_classPointer and m_isClassPointerFromCreate are not declared in this class, so they come
    /// from WrapperGlue. m_classPointer is the native array handle that every export below receives
    /// first, and m_isClassPointerFromCreate is the ownership flag that Destroy checks.
    /// </summary>
    internal class WGIDRSObjArray : WrapperGlue
    {
        #region Array Interface methods
        /// <summary>
        /// Every import uses the Cdecl convention and takes an idrs_exception by reference as its
        /// last argument. The managed wrappers read that argument's ErrorCode right after each
        /// call.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ArrayInterface_GetCount(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt64 ArrayInterface_GetHash(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern PageOrientation ArrayInterface_PageOrientationArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Language ArrayInterface_LanguageArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeType ArrayInterface_BarcodeTypeArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeCapability ArrayInterface_BarcodeCapabilityArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeEncoding ArrayInterface_BarcodeEncodingArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_POINT ArrayInterface_PointArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern LanguageCandidate ArrayInterface_LanguageCandidateArray_GetAt(IntPtr pargArray, uint uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_SetAt(IntPtr pargArray, uint uiIndex, IntPtr toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PageOrientationArray_SetAt(IntPtr pargArray, uint uiIndex, PageOrientation toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageArray_SetAt(IntPtr pargArray, uint uiIndex, Language toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeTypeArray_SetAt(IntPtr pargArray, uint uiIndex, BarcodeType toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeCapabilityArray_SetAt(IntPtr pargArray, uint uiIndex, BarcodeCapability toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeEncodingArray_SetAt(IntPtr pargArray, uint uiIndex, BarcodeEncoding toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PointArray_SetAt(IntPtr pargArray, uint uiIndex, ref IDRS_POINT toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageCandidateArray_SetAt(IntPtr pargArray, uint uiIndex, ref LanguageCandidate toSet, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_AddTail(IntPtr pargArray, IntPtr toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PageOrientationArray_AddTail(IntPtr pargArray, PageOrientation toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageArray_AddTail(IntPtr pargArray, Language toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeTypeArray_AddTail(IntPtr pargArray, BarcodeType toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeCapabilityArray_AddTail(IntPtr pargArray, BarcodeCapability toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeEncodingArray_AddTail(IntPtr pargArray, BarcodeEncoding toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PointArray_AddTail(IntPtr pargArray, ref IDRS_POINT toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageCandidateArray_AddTail(IntPtr pargArray, ref LanguageCandidate toAdd, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_InsertAt(IntPtr pargArray, uint uiIndex, IntPtr toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PageOrientationArray_InsertAt(IntPtr pargArray, uint uiIndex, PageOrientation toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageArray_InsertAt(IntPtr pargArray, uint uiIndex, Language toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeTypeArray_InsertAt(IntPtr pargArray, uint uiIndex, BarcodeType toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeCapabilityArray_InsertAt(IntPtr pargArray, uint uiIndex, BarcodeCapability toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_BarcodeEncodingArray_InsertAt(IntPtr pargArray, uint uiIndex, BarcodeEncoding toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_PointArray_InsertAt(IntPtr pargArray, uint uiIndex, ref IDRS_POINT toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_LanguageCandidateArray_InsertAt(IntPtr pargArray, uint uiIndex, ref LanguageCandidate toInsert, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_RemoveAt(IntPtr pargArray, uint uiFirstEltIndex, uint uiCount, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_RemoveAll(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageGraphicShapeArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageTextElementArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_BarcodeEncodingArray(ref idrs_exception pargException);

        /// <summary>
        /// Create uses this export for CIDRSPoint items.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_PointArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageStyleTableCellArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeSpecificOptionsArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CFormRadioButtonItemArray(ref idrs_exception pargException);

        /// <summary>
        /// Create uses this export for CLanguageCandidate items.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_LanguageCandidateArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeZonalSettingsArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageFontArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeValidationCriteriaArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageTextElementAlternativeArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_COcrZonalSettingsArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageSectionArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CFormFieldStyleArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageStyleTabulationArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPolygonArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeEngineConfigArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageZoneArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageStyleFontArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_BarcodeTypeArray(ref idrs_exception pargException);

        /// <summary>
        /// Create uses this export for CPageStyleParagraphList items, even though its name differs
        /// from the managed type.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageParagraphListArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CAttachmentArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_LanguageArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_COcrZoneDescriptionArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageStyleParagraphArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageTextLineArray(ref idrs_exception pargException);

        /// <summary>
        /// Create uses this export when the requested type is the IBarcodeEnginePreprocess
        /// interface.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeEnginePreprocessArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_PageOrientationArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CDigitalSignatureArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageColumnArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageWordArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CFormActionArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageBookmarkArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageParagraphsGroupArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CFormFieldOptionItemArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageTableCellArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CPageParagraphArray(ref idrs_exception pargException);

        /// <summary>
        /// Create uses this export when the requested type is the IBarcodeEnginePostprocess
        /// interface.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CBarcodeEnginePostprocessArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_BarcodeCapabilityArray(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ArrayInterface_Create_CFormFieldArray(ref idrs_exception pargException);

        #endregion

        // The helpers that carry a caller's pre- and post-processing to the engine, kept with the array.
        private readonly List<object> m_objCallbackHelpers = new List<object>();

        /// <summary>
        /// Leaves the handle unset. Call Create before any other member, because every export here
        /// receives m_classPointer.
        /// </summary>
        public WGIDRSObjArray()
        {
            // SetDllImportResolver comes from WrapperGlue. It runs in both constructors before any
            // import of this class can be called.
            SetDllImportResolver();
        }

        /// <summary>
        /// Wraps an existing native array. With the default isFromCreate of false, Destroy returns
        /// without calling the native destroy. Pass true to give this wrapper the job of releasing
        /// the array.
        /// </summary>
        internal WGIDRSObjArray(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Allocates a new native array whose element kind is chosen by type, and stores it in
        /// m_classPointer. Types are compared for exact equality, so a type not named in a branch
        /// matches nothing, even if it derives from one that is.
        /// </summary>
        internal void Create(Type type)
        {
            // The flag is cleared before the native call. If creation fails and this method
            // throws, the instance is then marked as not owning its handle, and Destroy skips it.
            m_isClassPointerFromCreate = false;
            // A fresh record for this call only. The check after the branches reads whatever the
            // chosen export wrote into it.
            idrs_exception pargException = new idrs_exception();

            // Value kinds such as BarcodeEncoding, Language, PageOrientation and CIDRSPoint get
            // their own typed arrays here. These match the typed getters and setters that
            // UpdateArray, SetAt, AddTail and InsertAt call for the same kinds.
            if (type == typeof(CPageGraphicShape))
            {
                m_classPointer = ArrayInterface_Create_CPageGraphicShapeArray(ref pargException);
            }
            else if (type == typeof(CPage))
            {
                m_classPointer = ArrayInterface_Create_CPageArray(ref pargException);
            }
            else if (type == typeof(CPageTextElement))
            {
                m_classPointer = ArrayInterface_Create_CPageTextElementArray(ref pargException);
            }
            else if (type == typeof(BarcodeEncoding))
            {
                m_classPointer = ArrayInterface_Create_BarcodeEncodingArray(ref pargException);
            }
            else if (type == typeof(CIDRSPoint))
            {
                m_classPointer = ArrayInterface_Create_PointArray(ref pargException);
            }
            else if (type == typeof(CPageStyleTableCell))
            {
                m_classPointer = ArrayInterface_Create_CPageStyleTableCellArray(ref pargException);
            }
            else if (type == typeof(CBarcodeSpecificOptions))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeSpecificOptionsArray(ref pargException);
            }
            else if (type == typeof(CFormRadioButtonItem))
            {
                m_classPointer = ArrayInterface_Create_CFormRadioButtonItemArray(ref pargException);
            }
            else if (type == typeof(CLanguageCandidate))
            {
                m_classPointer = ArrayInterface_Create_LanguageCandidateArray(ref pargException);
            }
            else if (type == typeof(CBarcodeZonalSettings))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeZonalSettingsArray(ref pargException);
            }
            else if (type == typeof(CPageFont))
            {
                m_classPointer = ArrayInterface_Create_CPageFontArray(ref pargException);
            }
            else if (type == typeof(CBarcodeValidationCriteria))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeValidationCriteriaArray(ref pargException);
            }
            else if (type == typeof(CPageTextElementAlternative))
            {
                m_classPointer = ArrayInterface_Create_CPageTextElementAlternativeArray(ref pargException);
            }
            else if (type == typeof(COcrZonalSettings))
            {
                m_classPointer = ArrayInterface_Create_COcrZonalSettingsArray(ref pargException);
            }
            else if (type == typeof(CPageSection))
            {
                m_classPointer = ArrayInterface_Create_CPageSectionArray(ref pargException);
            }
            else if (type == typeof(CFormFieldStyle))
            {
                m_classPointer = ArrayInterface_Create_CFormFieldStyleArray(ref pargException);
            }
            else if (type == typeof(CPageStyleTabulation))
            {
                m_classPointer = ArrayInterface_Create_CPageStyleTabulationArray(ref pargException);
            }
            else if (type == typeof(CPolygon))
            {
                m_classPointer = ArrayInterface_Create_CPolygonArray(ref pargException);
            }
            else if (type == typeof(CBarcodeEngineConfig))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeEngineConfigArray(ref pargException);
            }
            else if (type == typeof(CPageZone))
            {
                m_classPointer = ArrayInterface_Create_CPageZoneArray(ref pargException);
            }
            else if (type == typeof(CPageStyleFont))
            {
                m_classPointer = ArrayInterface_Create_CPageStyleFontArray(ref pargException);
            }
            else if (type == typeof(BarcodeType))
            {
                m_classPointer = ArrayInterface_Create_BarcodeTypeArray(ref pargException);
            }
            else if (type == typeof(CPageStyleParagraphList))
            {
                // CPageStyleParagraphList is routed to the export named CPageParagraphListArray.
                m_classPointer = ArrayInterface_Create_CPageParagraphListArray(ref pargException);
            }
            else if (type == typeof(CAttachment))
            {
                m_classPointer = ArrayInterface_Create_CAttachmentArray(ref pargException);
            }
            else if (type == typeof(Language))
            {
                m_classPointer = ArrayInterface_Create_LanguageArray(ref pargException);
            }
            else if (type == typeof(COcrZoneDescription))
            {
                m_classPointer = ArrayInterface_Create_COcrZoneDescriptionArray(ref pargException);
            }
            else if (type == typeof(CPageStyleParagraph))
            {
                m_classPointer = ArrayInterface_Create_CPageStyleParagraphArray(ref pargException);
            }
            else if (type == typeof(CPageTextLine))
            {
                m_classPointer = ArrayInterface_Create_CPageTextLineArray(ref pargException);
            }
            else if (type == typeof(IBarcodeEnginePreprocess))
            {
                // The callback interface type itself, not a class that implements it, selects the
                // preprocess or postprocess array.
                m_classPointer = ArrayInterface_Create_CBarcodeEnginePreprocessArray(ref pargException);
            }
            else if (type == typeof(PageOrientation))
            {
                m_classPointer = ArrayInterface_Create_PageOrientationArray(ref pargException);
            }
            else if (type == typeof(CBarcode))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeArray(ref pargException);
            }
            else if (type == typeof(CDigitalSignature))
            {
                m_classPointer = ArrayInterface_Create_CDigitalSignatureArray(ref pargException);
            }
            else if (type == typeof(CPageColumn))
            {
                m_classPointer = ArrayInterface_Create_CPageColumnArray(ref pargException);
            }
            else if (type == typeof(CPageWord))
            {
                m_classPointer = ArrayInterface_Create_CPageWordArray(ref pargException);
            }
            else if (type == typeof(CFormAction))
            {
                m_classPointer = ArrayInterface_Create_CFormActionArray(ref pargException);
            }
            else if (type == typeof(CPageBookmark))
            {
                m_classPointer = ArrayInterface_Create_CPageBookmarkArray(ref pargException);
            }
            else if (type == typeof(CPageParagraphsGroup))
            {
                m_classPointer = ArrayInterface_Create_CPageParagraphsGroupArray(ref pargException);
            }
            else if (type == typeof(CFormFieldOptionItem))
            {
                m_classPointer = ArrayInterface_Create_CFormFieldOptionItemArray(ref pargException);
            }
            else if (type == typeof(CPageTableCell))
            {
                m_classPointer = ArrayInterface_Create_CPageTableCellArray(ref pargException);
            }
            else if (type == typeof(CPageParagraph))
            {
                m_classPointer = ArrayInterface_Create_CPageParagraphArray(ref pargException);
            }
            else if (type == typeof(IBarcodeEnginePostprocess))
            {
                m_classPointer = ArrayInterface_Create_CBarcodeEnginePostprocessArray(ref pargException);
            }
            else if (type == typeof(BarcodeCapability))
            {
                m_classPointer = ArrayInterface_Create_BarcodeCapabilityArray(ref pargException);
            }
            else if (type == typeof(CFormField))
            {
                m_classPointer = ArrayInterface_Create_CFormFieldArray(ref pargException);
            }

            // Failure means either a positive ErrorCode or a null handle. When type matches no
            // branch, nothing is called and m_classPointer keeps its earlier value, so this throws
            // only if that value is IntPtr.Zero.
            if (pargException.ErrorCode > 0 || m_classPointer == IntPtr.Zero)
            {
                throw new CIDRSException(pargException);
            }

            // Set only after both checks pass. From here on, Destroy will release the handle.
            m_isClassPointerFromCreate = true;
        }

        /// <summary>
        /// Copies every native element into list, putting element i at list index i. On an empty
        /// list this keeps the native order. If list already holds items, the copied ones land in
        /// front of them: a list [x] with a native array [a, b] becomes [a, b, x]. Nothing is
        /// removed from list beforehand.
        /// </summary>
        internal void UpdateArray<T>(IList<T> list)
        {
            // One record is shared by every typed getter in the loop. The type-mismatch throws
            // below also report this record, unchanged by any native call.
            idrs_exception pargException = new idrs_exception();
            System.Type itemType = typeof(T);

            // Handle path: each element arrives as a pointer and is wrapped in a new managed
            // object of type T.
            if (HoldsObjects(itemType))
            {
                // GetCount runs again on every pass, so each iteration makes one native count call
                // in addition to its element read.
                for (uint i = 0; i < GetCount(); ++i)
                {
                    object toInsert = null;
                    // GetAt throws on a reported error, so any ptr that reaches the branches below
                    // came back with no error code.
                    IntPtr ptr = GetAt(i);

                    if (itemType == typeof(CPageGraphicShape))
                    {
                        // The managed wrapper classes in this chain are built with true as their
                        // second argument. The two callback implementations further down are built
                        // with false.
                        toInsert = new CPageGraphicShape(ptr, true);
                    }
                    else if (itemType == typeof(CPage))
                    {
                        toInsert = new CPage(ptr, true);
                    }
                    else if (itemType == typeof(CPageTextElement))
                    {
                        toInsert = new CPageTextElement(ptr, true);
                    }
                    else if (itemType == typeof(CPageStyleTableCell))
                    {
                        toInsert = new CPageStyleTableCell(ptr, true);
                    }
                    else if (itemType == typeof(CBarcodeSpecificOptions))
                    {
                        toInsert = new CBarcodeSpecificOptions(ptr, true);
                    }
                    else if (itemType == typeof(CFormRadioButtonItem))
                    {
                        toInsert = new CFormRadioButtonItem(ptr, true);
                    }
                    else if (itemType == typeof(CBarcodeZonalSettings))
                    {
                        toInsert = new CBarcodeZonalSettings(ptr, true);
                    }
                    else if (itemType == typeof(CPageFont))
                    {
                        toInsert = new CPageFont(ptr, true);
                    }
                    else if (itemType == typeof(CBarcodeValidationCriteria))
                    {
                        toInsert = new CBarcodeValidationCriteria(ptr, true);
                    }
                    else if (itemType == typeof(CPageTextElementAlternative))
                    {
                        toInsert = new CPageTextElementAlternative(ptr, true);
                    }
                    else if (itemType == typeof(COcrZonalSettings))
                    {
                        toInsert = new COcrZonalSettings(ptr, true);
                    }
                    else if (itemType == typeof(CPageSection))
                    {
                        toInsert = new CPageSection(ptr, true);
                    }
                    else if (itemType == typeof(CFormFieldStyle))
                    {
                        toInsert = new CFormFieldStyle(ptr, true);
                    }
                    else if (itemType == typeof(CPageStyleTabulation))
                    {
                        toInsert = new CPageStyleTabulation(ptr, true);
                    }
                    else if (itemType == typeof(CPolygon))
                    {
                        toInsert = new CPolygon(ptr, true);
                    }
                    else if (itemType == typeof(CBarcodeEngineConfig))
                    {
                        toInsert = new CBarcodeEngineConfig(ptr, true);
                    }
                    else if (itemType == typeof(CPageZone))
                    {
                        //Here we have to create from the pointer CPageZoneText/CPageZoneGraphic or CPageZoneTable
                        CPageZone temporaryPageZone = new CPageZone(ptr, false);
                        // The temporary wrapper, built with false, serves only to read ZoneType.
                        // The concrete subclass chosen from it wraps the same ptr and is what gets
                        // inserted.
                        switch (temporaryPageZone.ZoneType)
                        {
                            case ZoneType.Text://Eg. The zone contains a text element
                                toInsert = new CPageZoneText(ptr, true);
                                break;
                            case ZoneType.Graphic://Eg. The zone contains a graphic element
                                toInsert = new CPageZoneGraphic(ptr, true);
                                break;
                            case ZoneType.Table://Eg. The zone contains a table element
                                toInsert = new CPageZoneTable(ptr, true);
                                break;
                            default:
                                // A ZoneType other than Text, Graphic or Table stops the whole
                                // copy. Items already inserted for lower indices stay in list.
                                throw new CIDRSException(pargException);
                        }
                    }
                    else if (itemType == typeof(CPageStyleFont))
                    {
                        toInsert = new CPageStyleFont(ptr, true);
                    }
                    else if (itemType == typeof(CPageStyleParagraphList))
                    {
                        toInsert = new CPageStyleParagraphList(ptr, true);
                    }
                    else if (itemType == typeof(CAttachment))
                    {
                        toInsert = new CAttachment(ptr, true);
                    }
                    else if (itemType == typeof(COcrZoneDescription))
                    {
                        toInsert = new COcrZoneDescription(ptr, true);
                    }
                    else if (itemType == typeof(CPageStyleParagraph))
                    {
                        toInsert = new CPageStyleParagraph(ptr, true);
                    }
                    else if (itemType == typeof(CPageTextLine))
                    {
                        toInsert = new CPageTextLine(ptr, true);
                    }
                    else if (itemType == typeof(IBarcodeEnginePreprocess))
                    {
                        // The element comes back as a WGBarcodeEnginePreprocessImplement around
                        // the native pointer, a new object rather than the caller's original
                        // IBarcodeEnginePreprocess.
                        toInsert = new WGBarcodeEnginePreprocessImplement(ptr, false);
                    }
                    else if (itemType == typeof(CBarcode))
                    {
                        toInsert = new CBarcode(ptr, true);
                    }
                    else if (itemType == typeof(CDigitalSignature))
                    {
                        toInsert = new CDigitalSignature(ptr, true);
                    }
                    else if (itemType == typeof(CPageColumn))
                    {
                        toInsert = new CPageColumn(ptr, true);
                    }
                    else if (itemType == typeof(CPageWord))
                    {
                        toInsert = new CPageWord(ptr, true);
                    }
                    else if (itemType == typeof(CFormAction))
                    {
                        toInsert = new CFormAction(ptr, true);
                    }
                    else if (itemType == typeof(CPageBookmark))
                    {
                        toInsert = new CPageBookmark(ptr, true);
                    }
                    else if (itemType == typeof(CPageParagraphsGroup))
                    {
                        toInsert = new CPageParagraphsGroup(ptr, true);
                    }
                    else if (itemType == typeof(CFormFieldOptionItem))
                    {
                        toInsert = new CFormFieldOptionItem(ptr, true);
                    }
                    else if (itemType == typeof(CPageTableCell))
                    {
                        toInsert = new CPageTableCell(ptr, true);
                    }
                    else if (itemType == typeof(CPageParagraph))
                    {
                        toInsert = new CPageParagraph(ptr, true);
                    }
                    else if (itemType == typeof(IBarcodeEnginePostprocess))
                    {
                        // Same as the preprocess branch: a WGBarcodeEnginePostprocessImplement
                        // around the native pointer is inserted, not the object that was added.
                        toInsert = new WGBarcodeEnginePostprocessImplement(ptr, false);
                    }
                    else if (itemType == typeof(CFormField))
                    {
                        toInsert = new CFormField(ptr, true);
                    }
                    // toInsert is null when T passed HoldsObjects but no branch above matched. The
                    // copy then stops at the first element with a CIDRSException.
                    if (toInsert != null)
                    {
                        // The cast from object to T is checked at run time. The list index equals
                        // the native index, which is why the loop counter is converted to int.
                        list.Insert((int)i, (T)toInsert);
                    }
                    else
                    {
                        throw new CIDRSException(pargException);
                    }

                }
            }
            else
            {
                // Value path. The branches below are separate ifs, but itemType can equal only one
                // listed type, so at most one runs per element. For a T outside the list, the loop
                // still makes its count calls and inserts nothing.
                for (uint i = 0; i < GetCount(); ++i)
                {

                    if (itemType == typeof(PageOrientation))
                    {
                        // The typed getter returns the enum directly. There is no pointer, so no
                        // managed wrapper is built.
                        PageOrientation value = ArrayInterface_PageOrientationArray_GetAt(m_classPointer, i, ref pargException);
                        // Each branch checks for an error right after its own call and before
                        // inserting, so a failed read never adds a value to list.
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        // The cast through object boxes and then unboxes the value. C# rejects a
                        // direct cast from a concrete value type to an unconstrained T.
                        list.Insert((int)i, (T)(object)value);
                    }

                    if (itemType == typeof(Language))
                    {
                        Language value = ArrayInterface_LanguageArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        list.Insert((int)i, (T)(object)value);
                    }

                    if (itemType == typeof(BarcodeType))
                    {
                        BarcodeType value = ArrayInterface_BarcodeTypeArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        list.Insert((int)i, (T)(object)value);
                    }

                    if (itemType == typeof(BarcodeCapability))
                    {
                        BarcodeCapability value = ArrayInterface_BarcodeCapabilityArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        list.Insert((int)i, (T)(object)value);
                    }

                    if (itemType == typeof(BarcodeEncoding))
                    {
                        BarcodeEncoding value = ArrayInterface_BarcodeEncodingArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        list.Insert((int)i, (T)(object)value);
                    }

                    if (itemType == typeof(CIDRSPoint))
                    {
                        // The native point struct is converted into a CIDRSPoint, so callers get
                        // back the same type they asked for.
                        IDRS_POINT point = ArrayInterface_PointArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }
                        list.Insert((int)i, (T)(object)new CIDRSPoint(point));
                    }

                    if (itemType == typeof(CLanguageCandidate))
                    {
                        LanguageCandidate languageCandidate = ArrayInterface_LanguageCandidateArray_GetAt(m_classPointer, i, ref pargException);
                        if (pargException.ErrorCode > 0)
                        {
                            throw new CIDRSException(pargException);
                        }

                        // The native candidate struct is wrapped in a CLanguageCandidate for the
                        // same reason as points.
                        list.Insert((int)i, (T)(object)new CLanguageCandidate(languageCandidate));
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites element uiIndex of the native array with toSet. Handle kinds cross as a
        /// pointer, and value kinds go through the typed setter for T. No index check is made on
        /// the managed side.
        /// </summary>
        internal void SetAt<T>(uint uiIndex, T toSet)
        {
            idrs_exception pargException = new idrs_exception();

            System.Type itemType = typeof(T);
            // HoldsObjects picks the path. AddTail, InsertAt and UpdateArray use the same test, so
            // an item is written and read back along the same route.
            if (HoldsObjects(itemType))
            {
                // GetItemPointer may create and retain a callback helper before the native call
                // runs. That helper stays in m_objCallbackHelpers even if the call then throws.
                ArrayInterface_SetAt(m_classPointer, uiIndex, GetItemPointer(toSet), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
            else
            {
                // Storing the generic value in a dynamic defers binding to run time. That lets one
                // T reach exports that take PageOrientation, Language and the other enum
                // parameters without a separate cast in each branch.
                dynamic preTreatment = toSet;

                // For a T that matches none of the branches below, no native call is made and
                // SetAt returns normally.
                if (itemType == typeof(PageOrientation))
                {
                    // The call binds here at run time. preTreatment holds a PageOrientation
                    // because itemType matched, so the enum parameter accepts it.
                    ArrayInterface_PageOrientationArray_SetAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(Language))
                {
                    ArrayInterface_LanguageArray_SetAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeType))
                {
                    ArrayInterface_BarcodeTypeArray_SetAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeCapability))
                {
                    ArrayInterface_BarcodeCapabilityArray_SetAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeEncoding))
                {
                    ArrayInterface_BarcodeEncodingArray_SetAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CIDRSPoint))
                {
                    // The struct export needs a ref argument, so the managed point is first copied
                    // into a local IDRS_POINT. The explicit cast turns the dynamic value into a
                    // CIDRSPoint for that constructor.
                    IDRS_POINT toSetCasted = new IDRS_POINT((CIDRSPoint)preTreatment);
                    ArrayInterface_PointArray_SetAt(m_classPointer, uiIndex, ref toSetCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CLanguageCandidate))
                {
                    // The managed candidate is copied into a local LanguageCandidate so it can be
                    // passed by reference, the same pattern as points.
                    LanguageCandidate toSetCasted = new LanguageCandidate((CLanguageCandidate)preTreatment);
                    ArrayInterface_LanguageCandidateArray_SetAt(m_classPointer, uiIndex, ref toSetCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }
            }
        }

        /// <summary>
        /// Appends toAdd after the last element. It follows the same two paths as SetAt, without an
        /// index.
        /// </summary>
        internal void AddTail<T>(T toAdd)
        {
            idrs_exception pargException = new idrs_exception();

            System.Type itemType = typeof(T);
            if (HoldsObjects(itemType))
            {
                // For the two callback interfaces, the native array receives the helper's pointer
                // built in GetItemPointer, not the caller's object.
                ArrayInterface_AddTail(m_classPointer, GetItemPointer(toAdd), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
            else
            {
                // The same run-time binding step as in SetAt. A T outside the listed kinds falls
                // through every branch and adds nothing.
                dynamic preTreatment = toAdd;

                if (itemType == typeof(PageOrientation))
                {
                    ArrayInterface_PageOrientationArray_AddTail(m_classPointer, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(Language))
                {
                    ArrayInterface_LanguageArray_AddTail(m_classPointer, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeType))
                {
                    ArrayInterface_BarcodeTypeArray_AddTail(m_classPointer, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeCapability))
                {
                    ArrayInterface_BarcodeCapabilityArray_AddTail(m_classPointer, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeEncoding))
                {
                    ArrayInterface_BarcodeEncodingArray_AddTail(m_classPointer, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CIDRSPoint))
                {
                    // Copied into a local struct because the export takes the point by reference.
                    IDRS_POINT toAddCasted = new IDRS_POINT((CIDRSPoint)preTreatment);
                    ArrayInterface_PointArray_AddTail(m_classPointer, ref toAddCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CLanguageCandidate))
                {
                    // Candidates get the same local copy before being passed by reference.
                    LanguageCandidate toAddCasted = new LanguageCandidate((CLanguageCandidate)preTreatment);
                    ArrayInterface_LanguageCandidateArray_AddTail(m_classPointer, ref toAddCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                
            }
        }

        /// <summary>
        /// Inserts toInsert at uiIndex and routes by T exactly as SetAt does. The index is passed
        /// to the native side unchecked.
        /// </summary>
        internal void InsertAt<T>(uint uiIndex, T toInsert)
        {
            idrs_exception pargException = new idrs_exception();

            System.Type itemType = typeof(T);
            if (HoldsObjects(itemType))
            {
                // Handle kinds, including wrapped callbacks, go through the shared pointer export.
                ArrayInterface_InsertAt(m_classPointer, uiIndex, GetItemPointer(toInsert), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
            else
            {
                // Run-time binding again, so one T can reach each typed enum export.
                dynamic preTreatment = toInsert;

                if (itemType == typeof(PageOrientation))
                {
                    ArrayInterface_PageOrientationArray_InsertAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(Language))
                {
                    ArrayInterface_LanguageArray_InsertAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeType))
                {
                    ArrayInterface_BarcodeTypeArray_InsertAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeCapability))
                {
                    ArrayInterface_BarcodeCapabilityArray_InsertAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(BarcodeEncoding))
                {
                    ArrayInterface_BarcodeEncodingArray_InsertAt(m_classPointer, uiIndex, preTreatment, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CIDRSPoint))
                {
                    // Copied into a local IDRS_POINT so the export can take it by reference.
                    IDRS_POINT toInsertCasted = new IDRS_POINT((CIDRSPoint)preTreatment);
                    ArrayInterface_PointArray_InsertAt(m_classPointer, uiIndex, ref toInsertCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }

                if (itemType == typeof(CLanguageCandidate))
                {
                    // Copied into a local LanguageCandidate so the export can take it by
                    // reference.
                    LanguageCandidate toInsertCasted = new LanguageCandidate((CLanguageCandidate)preTreatment);
                    ArrayInterface_LanguageCandidateArray_InsertAt(m_classPointer, uiIndex, ref toInsertCasted, ref pargException);
                    if (pargException.ErrorCode > 0)
                    {
                        throw new CIDRSException(pargException);
                    }
                }
            }
        }

        // Items that cross as engine objects: handles, and a caller's pre- and post-processing.
        private static bool HoldsObjects(System.Type itemType)
        {
            // Type.IsSubclassOf returns false for the type itself, so a T of exactly CIDRSObj
            // takes the value path, where no branch matches it. The two callback interfaces are
            // matched by exact type, not by implementation.
            return itemType.IsSubclassOf(typeof(CIDRSObj)) || itemType == typeof(IBarcodeEnginePreprocess) || itemType == typeof(IBarcodeEnginePostprocess);
        }

        // A handle's own pointer; for a caller's pre- or post-processing, the callback object of its helper.
        private IntPtr GetItemPointer<T>(T item)
        {
            // This compares typeof(T), not the runtime type of item. The interface path is taken
            // only when the generic argument is the interface itself.
            if (typeof(T) == typeof(IBarcodeEnginePreprocess))
            {
                // A new helper is built on every call, even for an item passed before. Adding one
                // object twice yields two helpers and two native pointers.
                WGBarcodeEnginePreprocessHelper objPreprocessHelper = new WGBarcodeEnginePreprocessHelper((IBarcodeEnginePreprocess)item);
                // Keeping the helper in the list keeps it reachable for the garbage collector for
                // as long as this wrapper is. The list is only ever added to here; RemoveAt,
                // RemoveAll and Destroy leave it unchanged.
                m_objCallbackHelpers.Add(objPreprocessHelper);
                return objPreprocessHelper.GetPointer();
            }
            if (typeof(T) == typeof(IBarcodeEnginePostprocess))
            {
                // Built and retained the same way as the preprocess helper.
                WGBarcodeEnginePostprocessHelper objPostprocessHelper = new WGBarcodeEnginePostprocessHelper((IBarcodeEnginePostprocess)item);
                m_objCallbackHelpers.Add(objPostprocessHelper);
                return objPostprocessHelper.GetPointer();
            }
            // Every other handle kind passes its own pointer. The cast through object is needed
            // because T has no CIDRSObj constraint, and it throws if item is not a CIDRSObj.
            return ((CIDRSObj)(object)item).GetPointer();
        }

        /// <summary>
        /// Queries the native count on every call. Nothing is cached, so UpdateArray's loop bound
        /// reflects the array as it stands on each pass.
        /// </summary>
        internal uint GetCount()
        {
            idrs_exception pargException = new idrs_exception();
            // The returned count is used only when ErrorCode shows no error. Otherwise the method
            // throws instead of returning it.
            uint count = ArrayInterface_GetCount(m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return count;
        }

        /// <summary>
        /// Passes the native 64-bit hash through unchanged and throws when the native side reports
        /// an error.
        /// </summary>
        internal UInt64 GetHash()
        {
            idrs_exception pargException = new idrs_exception();
            UInt64 hash = ArrayInterface_GetHash(m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return hash;
        }

        /// <summary>
        /// Returns the raw element pointer with no managed wrapper. UpdateArray calls it only on
        /// the handle path; value kinds are read through their typed getters.
        /// </summary>
        internal IntPtr GetAt(uint uiIndex)
        {
            idrs_exception pargException = new idrs_exception();
            IntPtr ptr = ArrayInterface_GetAt(m_classPointer, uiIndex, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return ptr;
        }

        /// <summary>
        /// Passes the start index and count through unchanged. No bounds check is made here, and an
        /// error reported by the native side becomes a CIDRSException.
        /// </summary>
        internal void RemoveAt(uint uiFirstEltIndex, uint uiCount)
        {
            idrs_exception pargException = new idrs_exception();
            ArrayInterface_RemoveAt(m_classPointer, uiFirstEltIndex, uiCount, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        /// <summary>
        /// Empties the native array. Callback helpers retained by GetItemPointer stay in
        /// m_objCallbackHelpers.
        /// </summary>
        internal void RemoveAll()
        {
            idrs_exception pargException = new idrs_exception();
            ArrayInterface_RemoveAll(m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        /// <summary>
        /// Releases the native array only when this instance owns it, that is after a successful
        /// Create or when it was built with isFromCreate true. A wrapper around a pointer it does
        /// not own, or one already destroyed, returns at once, so a second call makes no native
        /// call.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            idrs_exception pargException = new idrs_exception();
            ArrayInterface_Destroy(m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                // On a reported error this throws before the handle is cleared, so m_classPointer
                // keeps its value and the ownership flag stays set.
                throw new CIDRSException(pargException);
            }
            // Zeroing the handle makes any later Destroy take the early return. The ownership flag
            // is not cleared.
            m_classPointer = IntPtr.Zero;
        }
    }
}
