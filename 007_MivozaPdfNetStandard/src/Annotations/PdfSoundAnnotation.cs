/*
 * Implements a sound annotation whose audio lives in a separate stream dictionary stored under the
 * annotation's /Sound key. Both constructors make sure that stream exists and carries a /Sound
 * type, so every audio property can read or write its entries directly. Icon name, interior color
 * and outline color are kept in the annotation dictionary, and most changes to them rebuild the
 * normal appearance. The audio bytes are stored Flate-compressed, and the getter returns them in
 * decoded form.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a sound annotation, which can be associated with another object in the document.
    /// </summary>
    public class PdfSoundAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// The same stream object that is stored under /Sound in the annotation dictionary, so
        /// writing its entries changes the saved annotation directly.
        /// </summary>
        private PdfCosStream soundStream;

        /// <summary>
        /// Initializes a new instance of the PdfSoundAnnotation class.
        /// </summary>
        public PdfSoundAnnotation()
            : base()
        {
            // The defaults below give a 20 by 20 box, black RGB in /C (three zeros), and a hidden
            // stream for the audio. CreateNormalAppearance runs last because it reads these
            // entries.
            this.ViewProcess[PdfNames.Subtype] = PdfNames.Sound;
            this.ViewProcess[PdfNames.Name] = PdfNames.Note;
            this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 20, 20 });
            this.ViewProcess[PdfNames.C] = new PdfCosArray(new double[3]);
            this.soundStream = new PdfCosStream();
            // The stream is attached before its /Type is set; because both refer to one object,
            // the later write still appears in the dictionary.
            this.ViewProcess[PdfNames.Sound] = soundStream;
            this.soundStream[PdfNames.Type] = PdfNames.Sound;
            this.annotationType = PdfAnnotationType.Sound;
            this.NoZoom = true;
            this.NoRotate = true;
            this.Print = true;
            this.CreateNormalAppearance();
        }

        /// <summary>
        /// Wraps a dictionary loaded from a document.
        /// </summary>
        internal PdfSoundAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            this.annotationType = PdfAnnotationType.Sound;
            // An existing /Sound entry that is not a stream is replaced by an empty stream. Later
            // audio property access therefore never meets a null stream.
            this.soundStream = this.ViewProcess[PdfNames.Sound] as PdfCosStream;
            if (this.soundStream == null)
            {
                soundStream = new PdfCosStream();
                this.ViewProcess[PdfNames.Sound] = soundStream;
            }
            // /Type is forced to /Sound even on loaded streams that already have a different
            // value.
            this.soundStream[PdfNames.Type] = PdfNames.Sound;
        }

        /// <summary>
        /// Gets or sets resource name.
        /// </summary>
        public string IconName
        {
            get
            {
                // Reads the /Name value, for example "/Note", with a "/" default, removes the
                // leading slash and unescapes the rest. A missing /Name therefore yields an empty
                // string.
                return StubType.UnescapeName(this.ViewProcess.GetKeyValueAsString("/Name", "/").Substring(1));
            }
            set
            {
                // Null and empty names are both rejected with ArgumentNullException.
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("Name");
                }
                // Setting the current name again is a no-op.
                if (value != this.IconName)
                {
                    // Names accepted by PdfTextAnnotationName.IsPredefined are stored without
                    // escaping and trigger an appearance rebuild. Any other name is escaped and
                    // stored, and the appearance is left as it is.
                    if (PdfTextAnnotationName.IsPredefined(value))
                    {
                        this.ViewProcess[PdfNames.Name] = new PdfCosName("/" + value);
                        this.CreateNormalAppearance();
                    }
                    else
                    {
                        this.ViewProcess[PdfNames.Name] = new PdfCosName("/" + StubType.EscapeName(value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Interior color of the sound annotation.
        /// </summary>
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor result = null;
                // Reads /C from the annotation dictionary. The SoundChannels property uses /C too,
                // but in the sound stream, which is a separate dictionary.
                PdfCosArray colorArray = this.ViewProcess[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] components = colorArray.ToDoubleArray();
                    // The number of components picks the color space: 1 is gray, 3 is RGB and 4 is
                    // CMYK. Any other length returns null.
                    switch (components.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            // RGB values are scaled from 0..1 to bytes with rounding. For example,
                            // 0.5 gives 255 × 0.5 + 0.5 = 128.
                            result = new PdfRgbColor((byte)(255.0 * components[0] + 0.5), (byte)(255.0 * components[1] + 0.5), (byte)(255.0 * components[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                if (value != null)
                {
                    // Only Gray, RGB and CMYK colors can be written as a plain component array.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                    }
                    double[] components = value.Components;
                    this.ViewProcess[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    // A null value removes /C. The appearance is rebuilt in both cases, so the
                    // icon always matches the stored color.
                    this.ViewProcess[PdfNames.C] = null;
                }
                this.CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the Outline color of the sound annotation.
        /// </summary>
        public PdfColor OutlineColor
        {
            get
            {
                // When no "/XFPDF:OC" entry exists, the outline color defaults to black RGB.
                PdfColor result = new PdfRgbColor(0, 0, 0);
                PdfCosArray colorArray = this.ViewProcess["/XFPDF:OC"] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] components = colorArray.ToDoubleArray();
                    switch (components.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            result = new PdfRgbColor((byte)(255.0 * components[0] + 0.5), (byte)(255.0 * components[1] + 0.5), (byte)(255.0 * components[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                // Unlike InteriorColor, the outline color cannot be cleared, so null is rejected.
                if (value == null)
                {
                    throw new ArgumentNullException("OutlineColor");
                }
                if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                {
                    throw new ArgumentOutOfRangeException("OutlineColor", "OutlineColor must be Gray, RGB or CMYK.");
                }
                double[] components = value.Components;
                this.ViewProcess["/XFPDF:OC"] = new PdfCosArray(components);
                this.CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Gets or sets normal annotation appearance.
        /// </summary>
        public override PdfAnnotationAppearance NormalAppearance
        {
            get
            {
                return this.appearance;
            }
            set
            {
                // Nothing happens when the same appearance instance is assigned again.
                if (this.appearance != value)
                {
                    this.appearance = value;
                    if (this.appearance != null)
                    {
                        // Builds a new /AP dictionary that holds only a normal (/N) entry pointing
                        // to the supplied content stream.
                        PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
                        appearanceDictionary[PdfNames.N] = this.appearance.ContentStreamContainer;
                        this.ViewProcess[PdfNames.AP] = appearanceDictionary;
                        // Marks the appearance as user-supplied.
                        this.isStandardAppearance = false;
                        PdfVisualRectangle visualRectangle = this.VisualRectangle;
                        if (visualRectangle != null)
                        {
                            // The visual rectangle is resized to the appearance's dimensions.
                            // /Rect is rewritten only when the annotation is attached to a page,
                            // because converting to standard coordinates needs that page.
                            visualRectangle.Width = this.appearance.Width;
                            visualRectangle.Height = this.appearance.Height;
                            if (this.page != null)
                            {
                                PdfStandardRectangle standardRectangle = ServerProvider.ConvertToStandardRectangle(visualRectangle, this.page);
                                this.ViewProcess[PdfNames.Rect] = standardRectangle.CosArray;
                            }
                        }
                    }
                    else
                    {
                        // Assigning null removes /AP entirely.
                        this.ViewProcess[PdfNames.AP] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets rate at which the sound samples are to be played.
        /// </summary>
        public double SamplingRate
        {
            get
            {
                // Returns 0.0 when /R is absent.
                return this.soundStream.GetKeyValueAsNumber("/R", 0.0);
            }
            set
            {
                // Zero is allowed, but negative rates are rejected.
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("SamplingRate", "SamplingRate cannot be less than zero.");
                }
                this.soundStream[PdfNames.R] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets number of sound channels.
        /// </summary>
        public int SoundChannels
        {
            get
            {
                // Returns 0 when /C is absent. Because the setter requires at least 1, a value of
                // 0 can only mean the entry is missing.
                return this.soundStream.GetKeyValueAsInt("/C", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("SoundChannels", "SoundChannels cannot be less than 1.");
                }
                this.soundStream[PdfNames.C] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets number of bits in each sample value.
        /// </summary>
        public int BitsPerSample
        {
            get
            {
                // Returns 0 when /B is absent. As with SoundChannels, 0 signals a missing entry
                // because the setter requires at least 1.
                return this.soundStream.GetKeyValueAsInt("/B", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("BitsPerSample", "BitsPerSample cannot be less than 1.");
                }
                this.soundStream[PdfNames.B] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the method for encoding sample values.
        /// </summary>
        public PdfSoundAnnotationDataEncoding SoundEncoding
        {
            get
            {
                // A missing /E entry or an unrecognised name falls back to Raw.
                PdfSoundAnnotationDataEncoding result = PdfSoundAnnotationDataEncoding.Raw;
                string encodingName = this.soundStream.GetKeyValueAsString("/E", "");
                switch (encodingName)
                {
                    case "/Raw":
                        result = PdfSoundAnnotationDataEncoding.Raw;
                        break;
                    case "/Signed":
                        result = PdfSoundAnnotationDataEncoding.Signed;
                        break;
                    // The name is matched case-sensitively as "/muLaw", with a lower-case "mu".
                    case "/muLaw":
                        result = PdfSoundAnnotationDataEncoding.MuLaw;
                        break;
                    case "/ALaw":
                        result = PdfSoundAnnotationDataEncoding.ALaw;
                        break;
                }
                return result;
            }
            set
            {
                // Raw, and any enum value not listed below, is written as "/Raw".
                string encodingName = "/Raw";
                switch (value)
                {
                    case PdfSoundAnnotationDataEncoding.ALaw:
                        encodingName = "/ALaw";
                        break;
                    case PdfSoundAnnotationDataEncoding.Signed:
                        encodingName = "/Signed";
                        break;
                    case PdfSoundAnnotationDataEncoding.MuLaw:
                        encodingName = "/muLaw";
                        break;
                }
                this.soundStream[PdfNames.E] = new PdfCosName(encodingName);
            }
        }

        /// <summary>
        /// Gets or sets compressed audio stream.
        /// </summary>
        public byte[] SoundPayload
        {
            get
            {
                // Returns the bytes after the stream's filters are decoded, not the compressed
                // form.
                return ((PdfBlockStream)this.soundStream.DecodedStream).ToArray();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("SoundPayload", "SoundPayload cannot be null.");
                }
                MemoryStream soundData = new MemoryStream(value);
                // The payload is Flate-compressed into the stream. Setting /Filter to /FlateDecode
                // tells readers how to decode it again.
                this.soundStream.InternalStream = LineType.FlateEncode(soundData);
                this.soundStream[PdfNames.Filter] = PdfNames.FlateDecode;
                // The temporary MemoryStream is disposed only after encoding has finished.
                soundData.Dispose();
                soundData = null;
            }
        }
    }
}
