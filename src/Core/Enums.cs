/*
 * Named values that the wrapper exchanges with the engine. Callbacks such as the byte stream's
 * Seek, the logger and the barcode interfaces receive them, and sequential structs such as
 * LanguageCandidate carry them as fields. Every listed member has an explicit value, and the
 * number, not the name, is what crosses the boundary, so changing a value changes what the engine
 * sees.
 */
using System;

namespace IDRSNET
{
    public enum AttachmentType
    {
    }

    public enum BarcodeCapability
    {
    }

    public enum BarcodeEncoding
    {
    }

    /// <summary>
    /// Returned by IBarcodeEngine.GetBarcodeEngineUniqueIdentifier and handed to
    /// IBarcodeEnginePostprocess.Postprocess as the source of the results it receives.
    /// </summary>
    public enum BarcodeEngineIdentifier
    {
        Custom1 = 1,
        Custom2 = 2,
    }

    /// <summary>
    /// Passed to IBarcodeEngine.SessionSetParameters together with a UInt32, so every parameter
    /// here, StopOnFirstResult included, takes its setting as a number.
    /// </summary>
    public enum BarcodeSessionParameter
    {
        MinimumPixelsHeight = 1,
        MaximumPixelsHeight = 2,
        StopOnFirstResult = 3,
        Timeout = 4,
    }

    /// <summary>
    /// Members start at 1, so default(BarcodeType), the zero that an unset field holds, matches no
    /// member; the same holds for ColorMode, GraphicShapeType and ZoneType.
    /// </summary>
    public enum BarcodeType
    {
        Code128 = 1,
        QrCode = 2,
    }

    public enum ColorMode
    {
        Bitonal = 1,
        Greyscale = 8,
        Color = 24,
    }

    public enum CompressionLevel
    {
    }

    public enum CompressionQuality
    {
    }

    public enum DespeckleType
    {
    }

    public enum DimensionAdjust
    {
    }

    public enum EditPermission
    {
    }

    public enum EncryptionAlgorithm
    {
        Aes256 = 3,
    }

    public enum Extension
    {
        AdvancedImageProcessing = 0,
        DocumentOutput = 1,
    }

    public enum FontFamilyType
    {
    }

    public enum FontInfoComputation
    {
    }

    public enum FormActionType
    {
        JavaScript = 0,
    }

    public enum FormFieldBorderStyle
    {
    }

    public enum FormFieldEventType
    {
        MouseDown = 0,
        MouseUp = 1,
    }

    public enum FormFieldTextAlignment
    {
    }

    public enum GraphicShapeType
    {
        Line = 1,
    }

    public enum HorizontalAlignment
    {
    }

    public enum Hyperlink
    {
    }

    /// <summary>
    /// Tiff is 0, so an ImageFormat that was never set reads as Tiff; OutputFormat likewise reads
    /// as Pdf when unset.
    /// </summary>
    public enum ImageFormat
    {
        Tiff = 0,
        Jpeg = 1,
        Png = 2,
        Jpeg2000 = 3,
        Pdf = 4,
        Pnm = 5,
    }

    public enum ImageSource
    {
    }

    /// <summary>
    /// The values skip 1, so they cannot serve as a dense index; LanguageCandidate.Language carries
    /// them to and from the engine as they are.
    /// </summary>
    public enum Language
    {
        English = 0,
        French = 2,
    }

    public enum LicenseType
    {
        Software = 0,
    }

    public enum ListStyle
    {
    }

    public enum ListType
    {
    }

    public enum Module
    {
        Prepro = 0,
        Ocr = 1,
        Barcode = 2,
        DocumentOutput = 3,
    }

    public enum OutputFormat
    {
        Pdf = 0,
        Docx = 1,
        Pptx = 2,
        Rtf = 3,
        Html = 4,
        Epub = 5,
        Odt = 6,
    }

    public enum PageCollectionType
    {
    }

    public enum PageDisplay
    {
    }

    public enum PageLayout
    {
    }

    public enum PageOrientation
    {
        Rotation0 = 0,
        Rotation90 = 90,
    }

    public enum PageSize
    {
    }

    public enum PageZoneGraphicSource
    {
        ExternalImage = 1,
    }

    public enum PaperOrientation
    {
    }

    public enum ParagraphType
    {
    }

    public enum PdfCustomMetadataResourceType
    {
        Property = 0,
        PropertyList = 1,
    }

    public enum PdfInputBlackAndWhiteDetection
    {
    }

    public enum PdfVersion
    {
    }

    public enum PngTransparencyMode
    {
    }

    public enum PrintPermission
    {
    }

    public enum RecognitionType
    {
        Page = 0,
        Zonal = 1,
    }

    /// <summary>
    /// WGByteStreamHelper.Seek maps Begin and End to the matching SeekOrigin and maps every other
    /// value, Current included, to SeekOrigin.Current.
    /// </summary>
    public enum SeekPosition
    {
        Begin = 0,
        Current = 1,
        End = 2,
    }

    /// <summary>
    /// WGLoggerHelper passes this value to ILogger.OnReceivedMessage unchanged.
    /// </summary>
    public enum SeverityLevel
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
    }

    public enum SkewDetection
    {
    }

    public enum SlideSize
    {
    }

    public enum TableDetectionMode
    {
    }

    public enum TabulationLeader
    {
    }

    public enum TextDetectionSensivity
    {
    }

    public enum TextDirection
    {
    }

    public enum TextType
    {
    }

    public enum ThreadingMode
    {
    }

    public enum TiffCompression
    {
    }

    public enum VerticalAlignment
    {
    }

    public enum Workdepth
    {
    }

    public enum ZoneType
    {
        Text = 1,
        Table = 2,
        Graphic = 3,
    }
}
