using System;
using System.IO;

namespace IDRSNET
{
    /// <summary>
    /// Receives the engine's log messages.
    /// </summary>
    public interface ILogger
    {
        void OnReceivedMessage(SeverityLevel evSeverityLevel, string strMessage);
    }

    /// <summary>
    /// Told the progress of a page processing, and asked whether to abort it.
    /// </summary>
    public interface IProgressPageProcessing
    {
        void OnPercentageUpdate(UInt32 uiPercent);

        bool GetAbortFlag();
    }

    /// <summary>
    /// Told each page that a document writer begins, and asked whether to abort it.
    /// </summary>
    public interface IProgressDocumentWriting
    {
        void BeginPageProcess(UInt32 uiPageIndex);

        bool GetAbortFlag();
    }

    /// <summary>
    /// Gives the streams that a document writer writes its outputs to.
    /// </summary>
    public interface IStreamFactory
    {
        Stream CreateStream();

        void CloseStream(Stream pStream);
    }

    /// <summary>
    /// Fills the lines of an image that the engine creates.
    /// </summary>
    public interface ILineReader
    {
        void GetLine(IntPtr pvLine, UInt32 ui32Line, UInt32 ui32Bytes);
    }

    /// <summary>
    /// An image format plug-in that image loading and saving ask first.
    /// </summary>
    public interface IBaseImagePlugin
    {
        bool SaveImage(CImage argImage, Stream argStream, CImageSaveOptions argSaveOptions);

        bool CanLoadFile(Stream argInputStream);

        UInt32 GetPageCount(Stream argInputStream, CImageLoadOptions argLoadOptions);

        bool LoadImage(CImage argImage, Stream argInputStream, UInt32 uiImageIndex, CImageLoadOptions argLoadOptions);

        CImagePluginCapabilities GetCapabilities();
    }

    /// <summary>
    /// A barcode engine that barcode detection runs.
    /// </summary>
    public interface IBarcodeEngine
    {
        BarcodeEngineIdentifier GetBarcodeEngineUniqueIdentifier();

        CIDRSObjArray<BarcodeCapability> GetSupportedCapabilities();

        CIDRSObjArray<BarcodeType> GetSupportedBarcodeTypes();

        Object CreateSession();

        void CloseSession(Object hBarcodeSession);

        IDRS_ERROR SessionEnableBarcodeType(Object hBarcodeHandle, BarcodeType evBarcodeType, Boolean bEnable);

        IDRS_ERROR SessionSetBarcodeProperties(Object hBarcodeHandle, BarcodeType evBarcodeType, CBarcodeAdvancedParameters stAdvancedParameters);

        IDRS_ERROR SessionSetParameters(Object hBarcodeHandle, BarcodeSessionParameter evParameter, UInt32 uiValue);

        IDRS_ERROR ProcessImage(Object hBarcodeEngineHandle, CImage argInputImage, CBarcodeContext argBarcodeContext, CIDRSObjArray<CBarcode> argBarcodeResults);
    }

    /// <summary>
    /// Prepares an image before a barcode engine reads it.
    /// </summary>
    public interface IBarcodeEnginePreprocess
    {
        IDRS_ERROR Preprocess(CImage argImage);
    }

    /// <summary>
    /// Works on the barcodes that a barcode engine found.
    /// </summary>
    public interface IBarcodeEnginePostprocess
    {
        IDRS_ERROR Postprocess(CIDRSObjArray<CBarcode> argResults, BarcodeEngineIdentifier uiSourceEngine);
    }

    /// <summary>
    /// Asked by despeckle whether to remove a blob.
    /// </summary>
    public interface IDespeckleCallback
    {
        Boolean RemoveBlobTest(UInt32 uiBlobHeight, UInt32 uiBlobWidth, UInt32 uiBlobPixelsCount);
    }

    /// <summary>
    /// Asked by a document writer whether to start a new document before the current page.
    /// </summary>
    public interface IDocumentSeparationCallback
    {
        bool SeparateDocument(UInt64 uiDocumentSizeWithoutCurrentPage, UInt64 uiDocumentSizeWithCurrentPage, UInt32 uiPageCount);
    }

    /// <summary>
    /// Gives a document writer the data of a font.
    /// </summary>
    public interface IFontDataProviderCallback
    {
        bool GetFontData(string strFontPostScriptName, string strFontFamilyName, bool bBold, bool bItalic, Stream argOutputStream);
    }

    /// <summary>
    /// The pages of a document.
    /// </summary>
    public interface IPageCollection
    {
        PageCollectionType GetType();

        CPage GetAt(UInt32 uiPageIndex);

        void SetAt(UInt32 uiPageIndex, CPage argPage);

        void AddTail(CPage argPage);

        void SetPageProcessed(UInt32 uiPageIndex, Boolean argValue);

        Boolean GetPageProcessed(UInt32 uiPageIndex);
    }
}
