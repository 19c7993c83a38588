using System;
using System.Collections.ObjectModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Spatial;

namespace Mivoza.Pdf.NetStandard
{
    internal class Emulator
    {
        protected string fileName;

        internal Emulator(string fileName)
        {
            this.fileName = fileName;
        }

        internal ToolboxScope ReadMetrics(Stream stream)
        {
            DatabaseEventArgs reader = new DatabaseEventArgs(stream);
            ActivatorLayout header = ReadHeader(reader);
            ActivityLoader extendedMetrics = ReadExtendedMetrics(reader, (long)header.extMetricsOffset);
            string fontName = ReadFontName(reader, (long)header.driverInfo);
            if (fontName == "")
            {
                int start = this.fileName.LastIndexOf(@"\");
                start = start == -1 ? 0 : start + 1;
                int end = this.fileName.LastIndexOf(".");
                end = end == -1 ? this.fileName.Length : end;
                fontName = this.fileName.Substring(start, (end - start));
            }
            int[] widths = ReadWidths(reader, (long)header.extentTable, header.firstChar, header.lastChar);
            ToolboxScope metrics = new ToolboxScope();
            metrics.FontName = fontName;
            metrics.IsFixedPitch = ((header.pitchAndFamily & 1) != 1 && header.avgWidth != header.maxWidth) ? false : true;
            metrics.Ascender = header.ascent;
            metrics.CapHeight = extendedMetrics.capHeight;
            metrics.Descender = extendedMetrics.lowerCaseDescent;
            metrics.FontBBox = new double[4] { metrics.IsFixedPitch ? -20 : -100, -(extendedMetrics.lowerCaseDescent + 5), header.maxWidth + 10, header.ascent + 5 };
            metrics.ItalicAngle = extendedMetrics.slant / 10f;
            metrics.StdVW = 80d;
            metrics.XHeight = extendedMetrics.xHeight;
            metrics.FirstChar = header.firstChar;
            metrics.LastChar = header.lastChar;
            double spaceWidth = 0d;
            for (int code = header.firstChar; code <= header.lastChar; code++)
            {
                metrics.CharWidths[code] = widths[code - header.firstChar];
                if (code == 32)
                    spaceWidth = widths[code - header.firstChar];
            }
            metrics.SpaceWidth = spaceWidth;
            return metrics;
        }

        private ActivatorLayout ReadHeader(StreamOptions reader)
        {
            return new ActivatorLayout()
            {
                version = reader.ReadUInt16(),
                size = reader.ReadUInt32(),
                copyright = reader.ReadBytes(60),
                type = reader.ReadUInt16(),
                points = reader.ReadUInt16(),
                vertRes = reader.ReadUInt16(),
                horizRes = reader.ReadUInt16(),
                ascent = reader.ReadUInt16(),
                internalLeading = reader.ReadUInt16(),
                externalLeading = reader.ReadUInt16(),
                italic = (byte)reader.ReadByte(),
                underline = (byte)reader.ReadByte(),
                strikeOut = (byte)reader.ReadByte(),
                weight = reader.ReadUInt16(),
                charSet = (byte)reader.ReadByte(),
                pixWidth = reader.ReadUInt16(),
                pixHeight = reader.ReadUInt16(),
                pitchAndFamily = (byte)reader.ReadByte(),
                avgWidth = reader.ReadUInt16(),
                maxWidth = reader.ReadUInt16(),
                firstChar = (byte)reader.ReadByte(),
                lastChar = (byte)reader.ReadByte(),
                defaultChar = (byte)reader.ReadByte(),
                breakChar = (byte)reader.ReadByte(),
                widthBytes = reader.ReadUInt16(),
                device = reader.ReadUInt32(),
                face = reader.ReadUInt32(),
                bitsPointer = reader.ReadUInt32(),
                bitsOffset = reader.ReadUInt32(),
                sizeFields = reader.ReadUInt16(),
                extMetricsOffset = reader.ReadUInt32(),
                extentTable = reader.ReadUInt32(),
                originTable = reader.ReadUInt32(),
                pairKernTable = reader.ReadUInt32(),
                trackKernTable = reader.ReadUInt32(),
                driverInfo = reader.ReadUInt32()
            };
        }

        private ActivityLoader ReadExtendedMetrics(StreamOptions reader, long offset)
        {
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            return new ActivityLoader()
            {
                size = reader.ReadUInt16(),
                scaling = reader.ReadBytes(12),
                capHeight = reader.ReadUInt16(),
                xHeight = reader.ReadUInt16(),
                lowerCaseAscent = reader.ReadUInt16(),
                lowerCaseDescent = reader.ReadUInt16(),
                slant = reader.ReadInt16(),
                superScript = reader.ReadInt16(),
                subScript = reader.ReadInt16(),
                superScriptSize = reader.ReadInt16(),
                subScriptSize = reader.ReadInt16(),
                underlineOffset = reader.ReadInt16(),
                underlineWidth = reader.ReadInt16()
            };
        }

        private string ReadFontName(StreamOptions reader, long offset)
        {
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            byte[] nameBytes = reader.ReadBytes(256);
            int length = 0;
            for (; length < 256; length++)
            {
                if (nameBytes[length] == 0)
                    break;
            }
            return NetworkToken.Instance.Decode(nameBytes, 0, length);
        }

        private int[] ReadWidths(StreamOptions reader, long offset, byte firstChar, byte lastChar)
        {
            int[] widths = new int[(lastChar - firstChar) + 1];
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = reader.ReadUInt16();
            }
            return widths;
        }
    }
}
namespace Mivoza.Pdf.Graphics
{
    public class PdfType3Font : PdfFont
    {
        private PdfType3GlyphCollection glyphs;

        public PdfType3Font()
            : this("Unknown")
        {
        }

        public PdfType3Font(string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(name.Trim()))
            {
                name = "Unknown";
            }
            FontDictionary = new PdfCosDictionaryContainer();
            FontDictionary[PdfNames.Name] = new PdfCosName("/" + name);
            FontDictionary[PdfNames.Type] = PdfNames.Font;
            FontDictionary[PdfNames.Subtype] = PdfNames.Type3;
            FontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
            FontDictionary[PdfNames.LastChar] = new PdfCosNumber(255);
            FontDictionary[PdfNames.Widths] = new PdfCosArray(new double[256]);
            FontBBox = new PdfStandardRectangle(0, 0, 0, 0);
            FontMatrix = new PdfMatrix(1, 0, 0, 1, 0, 0);
            FontDictionary[PdfNames.Encoding] = CreateDefaultEncoding();
            FontDictionary[PdfNames.CharProcs] = new PdfCosDictionaryContainer();
            glyphs = new PdfType3GlyphCollection(this);
        }

        /// <summary>
        /// Gets a character procedures collection of the font.
        /// </summary>
        public PdfType3GlyphCollection Glyphs
        {
            get
            {
                return glyphs;
            }
        }

        /// <summary>
        /// Gets or sets a first char code.
        /// </summary>
        public byte FirstChar
        {
            get
            {
                return (byte)FontDictionary.GetKeyValueAsInt(PdfNames.FirstChar, 0);
            }
            set
            {
                FontDictionary[PdfNames.FirstChar] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets a last char code.
        /// </summary>
        public byte LastChar
        {
            get
            {
                return (byte)FontDictionary.GetKeyValueAsInt(PdfNames.LastChar, 255);
            }
            set
            {
                FontDictionary[PdfNames.LastChar] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets a widths of glyphs in the font.
        /// </summary>
        public double[] Widths
        {
            get
            {
                double[] widths = null;
                PdfCosArray widthsArray = FontDictionary[PdfNames.Widths] as PdfCosArray;
                if (widthsArray != null)
                {
                    widths = widthsArray.ToDoubleArray();
                }
                return widths;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Widths");
                }
                FontDictionary[PdfNames.Widths] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets a rectangle that defines bbox of font.
        /// </summary>
        public PdfStandardRectangle FontBBox
        {
            get
            {
                PdfStandardRectangle fontBBox = null;
                PdfCosArray bboxArray = FontDictionary[PdfNames.FontBBox] as PdfCosArray;
                if (bboxArray != null)
                {
                    if (bboxArray.Length >= 4)
                    {
                        fontBBox = new PdfStandardRectangle(bboxArray);
                    }
                }
                return fontBBox;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FontBBox");
                }
                FontDictionary[PdfNames.FontBBox] = value.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets a matrix that defines font matrix.
        /// </summary>
        public PdfMatrix FontMatrix
        {
            get
            {
                PdfMatrix fontMatrix = null;
                PdfCosArray matrixArray = FontDictionary[PdfNames.FontMatrix] as PdfCosArray;
                if (matrixArray != null)
                {
                    if (matrixArray.Length >= 6)
                    {
                        fontMatrix = new PdfMatrix(matrixArray.ToDoubleArray());
                    }
                }
                return fontMatrix;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FontMatrix");
                }
                FontDictionary[PdfNames.FontMatrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
            }
        }

        private PdfCosDictionaryContainer CreateDefaultEncoding()
        {
            PdfCosDictionaryContainer encoding = new PdfCosDictionaryContainer();
            encoding[PdfNames.Type] = PdfNames.Encoding;
            PdfCosArray differences = new PdfCosArray();
            differences.Add(new PdfCosNumber(0));
            for (int code = 0; code < 256; code++)
            {
                string glyphName = code.ToString("x02");
                differences.Add(new PdfCosName("/" + glyphName));
            }
            encoding[PdfNames.Differences] = differences;
            return encoding;
        }

        internal override bool IsSimpleFont
        {
            get
            {
                return true;
            }
        }

        internal override double Ascent
        {
            get
            {
                return Size;
            }
        }

        internal override double LineHeight
        {
            get
            {
                return Size;
            }
        }

        internal override byte[] EncodeText(string text)
        {
            text = "(" + EscapeText(text) + ")";
            return NetworkToken.Instance.Encode(text);
        }

        internal override double GetCharacterWidth(char character)
        {
            double width = 0d;
            int index = (byte)character - FirstChar;
            if (index >= 0)
            {
                if ((byte)character <= LastChar)
                {
                    double[] widths = Widths;
                    if (index < widths.Length)
                    {
                        width = widths[index];
                    }
                }
            }
            PdfPoint scale = FontMatrix.GetScaleFactors();
            return ((width * scale.X) * 1000d);
        }
    }

    #region "PdfType3Glyph"

    /// <summary>
    /// The PdfType3Glyph represents glyph procedure used in type 3 fonts.
    /// </summary>
    public class PdfType3Glyph : PdfContentStreamContainer
    {
        private byte code;
        private PdfGraphics graphics;
        private PdfSize size;

        /// <summary>
        /// Initializes a new instance of the PdfType3Glyph with specified glyph code, size, glyph bounding box and color.
        /// </summary>
        /// <param name="code">The glyph code.</param>
        public PdfType3Glyph(byte code)
            : this(code, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfType3Glyph with specified glyph code, size, glyph bounding box and color.
        /// </summary>
        /// <param name="code">The glyph code.</param>
        /// <param name="size">The size of the glyph.</param>
        public PdfType3Glyph(byte code, PdfSize size)
            : this(code, size, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfType3Glyph with specified glyph code, size, glyph bounding box and color.
        /// </summary>
        /// <param name="code">The glyph code.</param>
        /// <param name="size">The size of the glyph.</param>
        /// <param name="bbox">The bounding box of the glyph.</param>
        public PdfType3Glyph(byte code, PdfSize size, PdfStandardRectangle bbox)
            : this(code, size, bbox, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfType3Glyph with specified glyph code, size, glyph bounding box and color.
        /// </summary>
        /// <param name="code">The glyph code.</param>
        /// <param name="size">The size of the glyph.</param>
        /// <param name="bbox">The bounding box of the glyph.</param>
        /// <param name="coloredGlyph">If true will creates a colored glyph specified by d0 operator; otherwise will creates colorless glyph specified by d1 operator.</param>
        public PdfType3Glyph(byte code, PdfSize size, PdfStandardRectangle bbox, bool coloredGlyph)
            : base(new PdfCosStream())
        {
            this.code = code;
            if (size == null)
            {
                size = new PdfSize(0, 0);
            }
            this.size = size;
            if (bbox == null)
            {
                bbox = new PdfStandardRectangle();
            }
            graphics = new PdfGraphics(this);
            graphics.ContentStream = contentStreamContainer as PdfCosStream;
            graphics.ContentStream.InternalStream = new PdfBlockStream();
            if (coloredGlyph)
            {
                PluginSite.WriteReals((Stream)graphics.ContentStream.InternalStream, new double[] { size.Width });
                PluginSite.WriteString(graphics.ContentStream.InternalStream, " 0 d0\n");
            }
            else
            {
                PluginSite.WriteReals((Stream)graphics.ContentStream.InternalStream, new double[] { size.Width, 0, bbox.LLX, bbox.LLY, bbox.URX, bbox.URY });
                PluginSite.WriteString(graphics.ContentStream.InternalStream, " d1\n");
            }
            ActionSet.SetTopLeftOrigin(graphics.ContentStream.InternalStream, 0, 0, size.Width, size.Height, 0);
        }

        /// <summary>
        /// Gets the code of the glyph.
        /// </summary>
        internal byte Code
        {
            get
            {
                return code;
            }
        }

        /// <summary>
        /// Gets the graphics of the glyph.
        /// </summary>
        public PdfGraphics Graphics
        {
            get
            {
                return graphics;
            }
        }

        public PdfSize Size
        {
            get
            {
                return size;
            }
        }
    }
    #endregion

    public class PdfType3GlyphCollection : Collection<PdfType3Glyph>
    {
        private PdfType3Font font;
        private PdfCosDictionary charProcs;

        internal PdfType3GlyphCollection(PdfType3Font font)
        {
            this.font = font;
            this.charProcs = font.FontDictionary[PdfNames.CharProcs] as PdfCosDictionary;
        }

        protected override void InsertItem(int index, PdfType3Glyph newItem)
        {
            base.InsertItem(index, newItem);
            string glyphName = string.Format("/{0:x02}", newItem.Code);
            charProcs[glyphName] = newItem.ContentStreamContainer;
        }

        protected override void SetItem(int index, PdfType3Glyph newItem)
        {
            base.SetItem(index, newItem);
            string glyphName = string.Format("/{0:x02}", newItem.Code);
            charProcs[glyphName] = newItem.ContentStreamContainer;
        }

        protected override void RemoveItem(int index)
        {
            PdfType3Glyph glyph = base[index];
            base.RemoveItem(index);
            string glyphName = string.Format("/{0:x02}", glyph.Code);
            charProcs.Remove(glyphName);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            charProcs.Items.Clear();
        }
    }

    /// <summary>
    /// Represents a color key masking color mask.
    /// </summary>
    public class PdfColorMask : PdfImageMask
    {
        private PdfColor startColor;
        private PdfColor endColor;

        /// <summary>
        /// Initializes a new instance of the PdfColorMask class with default settings.
        /// </summary>
        public PdfColorMask()
        {
            startColor = new PdfRgbColor(255, 255, 255);
            endColor = new PdfRgbColor(255, 255, 255);
        }

        /// <summary>
        /// Initializes a new instance of the PdfColorMask class with specified start and end color settings.
        /// </summary>
        public PdfColorMask(PdfColor startColor, PdfColor endColor)
        {
            this.startColor = startColor;
            this.endColor = endColor;
        }

        /// <summary>
        /// Gets or sets the start color in the color range.
        /// </summary>
        public PdfColor StartColor
        {
            get
            {
                return startColor;
            }
            set
            {
                startColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the end color in the color range.
        /// </summary>
        public PdfColor EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                endColor = value;
            }
        }

        internal override PdfCosObject GetMaskObject()
        {
            PdfCosArray colorRange = null;
            if (startColor != null)
            {
                if (endColor != null)
                {
                    double[] startComponents = startColor.Components;
                    if (startColor.ColorSpace.Type == PdfColorSpaceType.Rgb)
                    {
                        startComponents = new double[] { (int)(startComponents[0] * 255d + 0.5), (int)(startComponents[1] * 255d + 0.5), (int)(startComponents[2] * 255d + 0.5) };
                    }
                    double[] endComponents = endColor.Components;
                    if (endColor.ColorSpace.Type == PdfColorSpaceType.Rgb)
                    {
                        endComponents = new double[] { (int)(endComponents[0] * 255d + 0.5), (int)(endComponents[1] * 255d + 0.5), (int)(endComponents[2] * 255d + 0.5) };
                    }
                    colorRange = new PdfCosArray();
                    int count = System.Math.Min(startComponents.Length, endComponents.Length);
                    for (int i = 0; i < count; i++)
                    {
                        colorRange.Add(new PdfCosNumber(startComponents[i]));
                        colorRange.Add(new PdfCosNumber(endComponents[i]));
                    }
                }
            }
            return colorRange;
        }
    }

    /// <summary>
    /// Represents the base class for image masks.
    /// </summary>
    public abstract class PdfImageMask
    {
        /// <summary>
        /// Initializes new instance of the ImageMask class.
        /// </summary>
        public PdfImageMask()
        {
        }

        internal virtual PdfCosObject GetMaskObject()
        {
            return null;
        }
    }
    /// <summary>
    /// Represents a soft masking color mask.
    /// </summary>
    public class PdfSoftMask : PdfStencilMask
    {
        /// <summary>
        /// Initializes a new instance of the PdfSoftMask class with specified image as mask source.
        /// </summary>
        /// <param name="sourceImage">Image to create soft mask from.</param>
        public PdfSoftMask(PdfImage sourceImage)
        {
            if (sourceImage == null)
            {
                throw new ArgumentNullException("Source image cannot be null.");
            }
            if (sourceImage.ColorSpace == null)
            {
                throw new ArgumentNullException("Source image colorspace cannot be null.");
            }
            if (sourceImage.BitsPerComponent != 8 || sourceImage.ColorSpace.ColorComponentCount != 1)
            {
                throw new ArgumentOutOfRangeException("sourceImage", "Soft masks can be created only from 8bpp images.");
            }
            sourceImage.ColorSpace = new PdfGrayColorSpace();
            maskObject = sourceImage.ImageStream;
        }
    }
    /// <summary>
    /// Represents a stencil masking color mask.
    /// </summary>
    public class PdfStencilMask : PdfImageMask
    {
        /// <summary>
        /// Gets the mask object.
        /// </summary>
        protected PdfCosStream maskObject;

        /// <summary>
        /// Initializes a new instance of the PdfStensilMask class.
        /// </summary>
        protected PdfStencilMask()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfStensilMask class with specified image as mask source.
        /// </summary>
        /// <param name="sourceImage">Image to create stencil mask from.</param>
        public PdfStencilMask(PdfImage sourceImage)
        {
            if (sourceImage == null)
            {
                throw new ArgumentNullException("Source image cannot be null.");
            }
            if (sourceImage.ColorSpace == null)
            {
                throw new ArgumentNullException("Source image colorspace cannot be null.");
            }
            if (sourceImage.BitsPerComponent * sourceImage.ColorSpace.ColorComponentCount != 1)
            {
                throw new ArgumentOutOfRangeException("image", "Stencil masks can be created only from 1bpp images.");
            }
            sourceImage.ColorSpace = new PdfGrayColorSpace();
            sourceImage.ImageStream[PdfNames.ImageMask] = new PdfCosBoolean(true);
            maskObject = sourceImage.ImageStream;
        }

        internal override PdfCosObject GetMaskObject()
        {
            return maskObject;
        }
    }

    /// <summary>
    /// Represents an alternate representation of an image, to be used in place of the main image for printing. 
    /// </summary>
    public class PdfAlternateImage
    {
        private PdfCosDictionary dictionary;
        private PdfImage image;

        /// <summary>
        /// Initializes a new instance of the PdfAlternateImage class with specified image.
        /// </summary>
        /// <param name="image">A PdfImage object representing the alternate image.</param>
        public PdfAlternateImage(PdfImage image)
        {
            dictionary = new PdfCosDictionary();
            Image = image;
        }

        internal PdfCosDictionary Dictionary
        {
            get
            {
                return dictionary;
            }
        }

        /// <summary>
        /// Gets or sets an alternate image object.
        /// </summary>
        public PdfImage Image
        {
            get
            {
                return image;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Image");
                }
                image = value;
                dictionary[PdfNames.Image] = image.ImageStream;
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether this image should be used as default for printing.
        /// </summary>
        /// <remarks>If true, this image shall be used as the image to print; otherwise, Acrobat shall use the Image as the print image.</remarks>
        public bool DefaultForPrinting
        {
            get
            {
                return dictionary.GetKeyValueAsBool("/DefaultForPrinting", false);
            }
            set
            {
                dictionary[PdfNames.DefaultForPrinting] = new PdfCosBoolean(value);
            }
        }
    }

    /// <summary>
    /// Represents a collection of alternate images. 
    /// </summary>
    public class PdfAlternateImageCollection : Collection<PdfAlternateImage>
    {
        private PdfCosArray alternatesArray;

        /// <summary>
        /// Initializes a new instance of the PdfAlternateImageCollection class.
        /// </summary>
        public PdfAlternateImageCollection()
        {
            alternatesArray = new PdfCosArray();
        }

        internal PdfCosArray CosArray
        {
            get
            {
                return alternatesArray;
            }
        }

        protected override void InsertItem(int index, PdfAlternateImage alternateImage)
        {
            if (alternatesArray.IndexOf(alternateImage.Dictionary) == -1)
            {
                base.InsertItem(index, alternateImage);
                alternatesArray.Insert(index, alternateImage.Dictionary);
            }
        }

        protected override void SetItem(int index, PdfAlternateImage alternateImage)
        {
            base.SetItem(index, alternateImage);
            alternatesArray[index] = alternateImage.Dictionary;
        }

        protected override void RemoveItem(int index)
        {
            PdfAlternateImage alternateImage = this[index];
            base.RemoveItem(index);
            alternatesArray.Remove(alternateImage.Dictionary);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            alternatesArray.Clear();
        }
    }
    /// <summary>
    /// Represents the base class for the image.
    /// </summary>
    public class PdfImage
    {
        private PdfCosStream imageStream;
        private ProjectType orientation;
        protected PdfColorSpace colorSpace;
        private PdfImageMask mask;
        private PdfAlternateImageCollection alternateImages;
        private PdfMeasure measure;
        private PdfPointData pointData;

        internal PdfImage()
        {
            imageStream = new PdfCosStream();
            imageStream[PdfNames.Subtype] = PdfNames.Image;
            orientation = ProjectType.Unspecified;
        }

        internal PdfCosStream ImageStream
        {
            get
            {
                return imageStream;
            }
            set
            {
                imageStream = value;
            }
        }

        internal ProjectType Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        internal int OrientedWidth
        {
            get
            {
                if (orientation == ProjectType.Unspecified || orientation == ProjectType.propStoreID || orientation == ProjectType.keywordsList || orientation == ProjectType.filterDisposed)
                {
                    return this.Width;
                }
                return this.Height;
            }
        }

        internal int OrientedHeight
        {
            get
            {
                if (orientation == ProjectType.Unspecified || orientation == ProjectType.propStoreID || orientation == ProjectType.keywordsList || orientation == ProjectType.filterDisposed)
                {
                    return this.Height;
                }
                return this.Width;
            }
        }

        /// <summary>
        /// Gets image stream dictionary object.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return imageStream;
            }
        }

        /// <summary>
        /// Gets or sets the width in pixels of the image.
        /// </summary>
        public virtual int Width
        {
            get
            {
                return imageStream.GetKeyValueAsInt("/Width", 0);
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the height in pixels of the image.
        /// </summary>
        public virtual int Height
        {
            get
            {
                return imageStream.GetKeyValueAsInt("/Height", 0);
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating should be image data be interpolated or not.
        /// </summary>
        public bool Interpolate
        {
            get
            {
                return imageStream.GetKeyValueAsBool("/Interpolate", false);
            }
            set
            {
                imageStream[PdfNames.Interpolate] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies how samples in the image are interpreted.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return colorSpace;
            }
            set
            {
                colorSpace = value;
                if (colorSpace != null)
                {
                    ImageStream[PdfNames.ColorSpace] = colorSpace.CosColorSpace;
                }
                else
                {
                    ImageStream[PdfNames.ColorSpace] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets number of bits used to represent each color component of the image samples.
        /// </summary>
        public int BitsPerComponent
        {
            get
            {
                return ImageStream.GetKeyValueAsInt("/BitsPerComponent", 0);
            }
            set
            {
                switch (value)
                {
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                    case 16:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("BitsPerComponent", "BitsPerComponent must be 1, 2, 4, 8 or 16.");
                }
                ImageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the mask object which specifies color key masking or clipping mask for this image.
        /// </summary>
        public PdfImageMask Mask
        {
            get
            {
                return mask;
            }
            set
            {
                imageStream[PdfNames.Mask] = null;
                imageStream[PdfNames.SMask] = null;
                mask = value;
                if (mask != null)
                {
                    PdfCosObject maskObject = mask.GetMaskObject();
                    if (maskObject != null)
                    {
                        if (mask is PdfSoftMask)
                        {
                            this.imageStream[PdfNames.SMask] = maskObject;
                        }
                        else
                        {
                            PdfCosStream maskStream = maskObject as PdfCosStream;
                            if (maskStream != null)
                            {
                                maskStream[PdfNames.ImageMask] = new PdfCosBoolean(true);
                                maskStream[PdfNames.ColorSpace] = null;
                            }
                            this.imageStream[PdfNames.Mask] = maskObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of alternare images.
        /// </summary>
        public PdfAlternateImageCollection AlternateImages
        {
            get
            {
                return alternateImages;
            }
            set
            {
                alternateImages = value;
                if (alternateImages == null)
                {
                    imageStream[PdfNames.Alternates] = null;
                }
                else
                {
                    imageStream[PdfNames.Alternates] = alternateImages.CosArray;
                }
            }
        }

        /// <summary>
        /// Gets or sets the measurement dictionary.
        /// </summary>
        public PdfMeasure Measure
        {
            get
            {
                return measure;
            }
            set
            {
                measure = value;
                if (measure != null)
                {
                    imageStream[PdfNames.Measure] = measure.CosDictionary;
                }
                else
                {
                    imageStream[PdfNames.Measure] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the rectangular area of the page with which the image data is registered.
        /// </summary>
        public PdfPointData PointData
        {
            get
            {
                return pointData;
            }
            set
            {
                pointData = value;
                if (pointData != null)
                {
                    imageStream[PdfNames.PtData] = pointData.CosDictionary;
                }
                else
                {
                    imageStream[PdfNames.PtData] = null;
                }
            }
        }
    }
}
