using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// A rectangle, in pixels, as the engine takes and returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct IDRS_RECT
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        internal IDRS_RECT(CIDRSRect argValue)
        {
            Left = argValue == null ? default(Int32) : argValue.Left;
            Top = argValue == null ? default(Int32) : argValue.Top;
            Right = argValue == null ? default(Int32) : argValue.Right;
            Bottom = argValue == null ? default(Int32) : argValue.Bottom;
        }
    }

    /// <summary>
    /// A rectangle, in pixels.
    /// </summary>
    public class CIDRSRect
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        public CIDRSRect()
        {
        }

        internal CIDRSRect(IDRS_RECT argValue)
        {
            Update(argValue);
        }

        internal void Update(IDRS_RECT argValue)
        {
            Left = argValue.Left;
            Top = argValue.Top;
            Right = argValue.Right;
            Bottom = argValue.Bottom;
        }
    }

    /// <summary>
    /// A point, in pixels, as the engine takes and returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct IDRS_POINT
    {
        public Int32 X;
        public Int32 Y;

        internal IDRS_POINT(CIDRSPoint argValue)
        {
            X = argValue == null ? default(Int32) : argValue.X;
            Y = argValue == null ? default(Int32) : argValue.Y;
        }
    }

    /// <summary>
    /// A point, in pixels.
    /// </summary>
    public class CIDRSPoint
    {
        public Int32 X;
        public Int32 Y;

        public CIDRSPoint()
        {
        }

        internal CIDRSPoint(IDRS_POINT argValue)
        {
            Update(argValue);
        }

        internal void Update(IDRS_POINT argValue)
        {
            X = argValue.X;
            Y = argValue.Y;
        }
    }

    /// <summary>
    /// An RGB colour, as the engine takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct IDRS_COLOR
    {
        public Byte Red;
        public Byte Green;
        public Byte Blue;

        internal IDRS_COLOR(CIDRSColor argValue)
        {
            Red = argValue == null ? default(Byte) : argValue.Red;
            Green = argValue == null ? default(Byte) : argValue.Green;
            Blue = argValue == null ? default(Byte) : argValue.Blue;
        }
    }

    /// <summary>
    /// An RGB colour.
    /// </summary>
    public class CIDRSColor
    {
        public Byte Red;
        public Byte Green;
        public Byte Blue;

        public CIDRSColor()
        {
        }

        internal CIDRSColor(IDRS_COLOR argValue)
        {
            Update(argValue);
        }

        internal CIDRSColor(IDRS_COLOR2 argValue)
        {
            Red = argValue.Red;
            Green = argValue.Green;
            Blue = argValue.Blue;
        }

        internal void Update(IDRS_COLOR argValue)
        {
            Red = argValue.Red;
            Green = argValue.Green;
            Blue = argValue.Blue;
        }
    }

    /// <summary>
    /// The skew that the engine detects or corrects: the angle in degrees and its confidence.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SkewInfo
    {
        public Double SkewAngle;
        public UInt32 Confidence;

        internal SkewInfo(CSkewInfo argValue)
        {
            SkewAngle = argValue == null ? default(Double) : argValue.SkewAngle;
            Confidence = argValue == null ? default(UInt32) : argValue.Confidence;
        }
    }

    /// <summary>
    /// The skew of an image: the angle in degrees and its confidence.
    /// </summary>
    public class CSkewInfo
    {
        public Double SkewAngle;
        public UInt32 Confidence;

        public CSkewInfo()
        {
        }

        internal CSkewInfo(SkewInfo argValue)
        {
            Update(argValue);
        }

        internal void Update(SkewInfo argValue)
        {
            SkewAngle = argValue.SkewAngle;
            Confidence = argValue.Confidence;
        }
    }

    /// <summary>
    /// Margins, in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MarginInfo
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        internal MarginInfo(CMarginInfo argValue)
        {
            Left = argValue == null ? default(Int32) : argValue.Left;
            Top = argValue == null ? default(Int32) : argValue.Top;
            Right = argValue == null ? default(Int32) : argValue.Right;
            Bottom = argValue == null ? default(Int32) : argValue.Bottom;
        }
    }

    /// <summary>
    /// Margins, in pixels.
    /// </summary>
    public class CMarginInfo
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        public CMarginInfo()
        {
        }

        internal CMarginInfo(MarginInfo argValue)
        {
            Update(argValue);
        }

        internal void Update(MarginInfo argValue)
        {
            Left = argValue.Left;
            Top = argValue.Top;
            Right = argValue.Right;
            Bottom = argValue.Bottom;
        }
    }

    /// <summary>
    /// Padding around a zone, in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PaddingInfo
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        internal PaddingInfo(CPaddingInfo argValue)
        {
            Left = argValue == null ? default(Int32) : argValue.Left;
            Top = argValue == null ? default(Int32) : argValue.Top;
            Right = argValue == null ? default(Int32) : argValue.Right;
            Bottom = argValue == null ? default(Int32) : argValue.Bottom;
        }
    }

    /// <summary>
    /// Padding around a zone, in pixels.
    /// </summary>
    public class CPaddingInfo
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        public CPaddingInfo()
        {
        }

        internal CPaddingInfo(PaddingInfo argValue)
        {
            Update(argValue);
        }

        internal void Update(PaddingInfo argValue)
        {
            Left = argValue.Left;
            Top = argValue.Top;
            Right = argValue.Right;
            Bottom = argValue.Bottom;
        }
    }

    /// <summary>
    /// The four corners of a document in an image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PerspectiveCorners
    {
        public IDRS_POINT TopLeft;
        public IDRS_POINT TopRight;
        public IDRS_POINT BottomRight;
        public IDRS_POINT BottomLeft;

        internal PerspectiveCorners(CPerspectiveCorners argValue)
        {
            TopLeft = argValue == null ? default(IDRS_POINT) : new IDRS_POINT(argValue.TopLeft);
            TopRight = argValue == null ? default(IDRS_POINT) : new IDRS_POINT(argValue.TopRight);
            BottomRight = argValue == null ? default(IDRS_POINT) : new IDRS_POINT(argValue.BottomRight);
            BottomLeft = argValue == null ? default(IDRS_POINT) : new IDRS_POINT(argValue.BottomLeft);
        }
    }

    /// <summary>
    /// The four corners of a document in an image.
    /// </summary>
    public class CPerspectiveCorners
    {
        public CIDRSPoint TopLeft;
        public CIDRSPoint TopRight;
        public CIDRSPoint BottomRight;
        public CIDRSPoint BottomLeft;

        public CPerspectiveCorners()
        {
            TopLeft = new CIDRSPoint();
            TopRight = new CIDRSPoint();
            BottomRight = new CIDRSPoint();
            BottomLeft = new CIDRSPoint();
        }

        internal CPerspectiveCorners(PerspectiveCorners argValue)
        {
            Update(argValue);
        }

        internal void Update(PerspectiveCorners argValue)
        {
            TopLeft = new CIDRSPoint(argValue.TopLeft);
            TopRight = new CIDRSPoint(argValue.TopRight);
            BottomRight = new CIDRSPoint(argValue.BottomRight);
            BottomLeft = new CIDRSPoint(argValue.BottomLeft);
        }
    }

    /// <summary>
    /// A language that page analysis proposes, with its confidence.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LanguageCandidate
    {
        public Language Language;
        public UInt32 Confidence;

        internal LanguageCandidate(CLanguageCandidate argValue)
        {
            Language = argValue == null ? default(Language) : argValue.Language;
            Confidence = argValue == null ? default(UInt32) : argValue.Confidence;
        }
    }

    /// <summary>
    /// A language that page analysis proposes, with its confidence.
    /// </summary>
    public class CLanguageCandidate
    {
        public Language Language;
        public UInt32 Confidence;

        public CLanguageCandidate()
        {
        }

        internal CLanguageCandidate(LanguageCandidate argValue)
        {
            Update(argValue);
        }

        internal void Update(LanguageCandidate argValue)
        {
            Language = argValue.Language;
            Confidence = argValue.Confidence;
        }
    }

    /// <summary>
    /// The properties of one barcode type that a barcode session is given.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BarcodeAdvancedParameters
    {
        public UInt32 MinimumLength;
        public UInt32 MaximumLength;

        internal BarcodeAdvancedParameters(CBarcodeAdvancedParameters argValue)
        {
            MinimumLength = argValue == null ? default(UInt32) : argValue.MinimumLength;
            MaximumLength = argValue == null ? default(UInt32) : argValue.MaximumLength;
        }
    }

    /// <summary>
    /// The properties of one barcode type that a barcode session is given.
    /// </summary>
    public class CBarcodeAdvancedParameters
    {
        public UInt32 MinimumLength;
        public UInt32 MaximumLength;

        public CBarcodeAdvancedParameters()
        {
        }

        internal CBarcodeAdvancedParameters(BarcodeAdvancedParameters argValue)
        {
            Update(argValue);
        }

        internal void Update(BarcodeAdvancedParameters argValue)
        {
            MinimumLength = argValue.MinimumLength;
            MaximumLength = argValue.MaximumLength;
        }
    }

    /// <summary>
    /// An RGB colour, as the engine returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct IDRS_COLOR2
    {
        public Byte Red;
        public Byte Green;
        public Byte Blue;
    }

    /// <summary>
    /// The result of a callback that the engine calls: 0 for success.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IDRS_ERROR
    {
        public UInt32 Code;
    }
}
