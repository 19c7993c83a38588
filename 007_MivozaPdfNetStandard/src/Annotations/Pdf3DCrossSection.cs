/*
 * Wraps a 3D cross-section dictionary: a centre point under /C, an orientation under /O, plane
 * opacity under /PO, plane colour under /PC, an intersection flag under /IV and an intersection
 * colour under /IC. The public constructor writes only PO 0.5 and IV false, and the internal one
 * adopts an existing dictionary. Array setters reject the wrong number of elements with
 * ArgumentOutOfRangeException, and assigning null writes null under the key. Getters do not check
 * lengths except for the two colours, which decode only four-element arrays.
 */
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DCrossSection
    {
        PdfCosDictionary dictionary;
        public Pdf3DCrossSection()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.PO] = new PdfCosNumber(0.5);
            dictionary[PdfNames.IV] = new PdfCosBoolean(false);
        }

        internal Pdf3DCrossSection(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        public double[] CenterOfRotation
        {
            get
            {
                // Returns null when /C is absent or is not an array. Its length is not checked on
                // read.
                double[] coordinates = null;
                PdfCosArray centerArray = dictionary[PdfNames.C] as PdfCosArray;
                if (centerArray != null)
                {
                    coordinates = centerArray.ToDoubleArray();
                }
                return coordinates;
            }
            set
            {
                if (value != null)
                {
                    // Exactly three coordinates are required. Any other length throws before the
                    // dictionary is touched.
                    if (value.Length != 3)
                        throw new ArgumentOutOfRangeException("Center", "Center array must have 3 elements.");
                    PdfCosArray centerArray = new PdfCosArray(value);
                    dictionary[PdfNames.C] = centerArray;
                }
                else
                {
                    dictionary[PdfNames.C] = null;
                }
            }
        }

        /// <summary>
        /// Each element is either null or a double. A null is stored as a PDF null object, so it
        /// keeps its position in the array.
        /// </summary>
        public object[] Orientation
        {
            get
            {
                object[] values = null;
                PdfCosArray orientationArray = dictionary[PdfNames.O] as PdfCosArray;
                if (orientationArray != null)
                {
                    values = new object[orientationArray.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // PDF null elements come back as C# null, and every other element is read
                        // as a number.
                        if (orientationArray.GetElement(i) is PdfCosNull)
                        {
                            values[i] = null;
                        }
                        else
                        {
                            values[i] = orientationArray.GetElementAsNumber(i);
                        }
                    }
                }
                return values;
            }
            set
            {
                if (value != null)
                {
                    // Exactly three entries are required. Null entries are allowed.
                    if (value.Length != 3)
                        throw new ArgumentOutOfRangeException("Orientation", "Orientation array must have 3 elements.");
                    PdfCosArray orientationArray = new PdfCosArray();
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] == null)
                        {
                            orientationArray.Add(new PdfCosNull());
                        }
                        else
                        {
                            // The unboxing cast needs each non-null element to be a boxed double.
                            // { null, 0.0, 1.0 } is accepted, but { null, 0, 1 } holds boxed ints
                            // and throws InvalidCastException.
                            orientationArray.Add(new PdfCosNumber((double)value[i]));
                        }
                    }
                    dictionary[PdfNames.O] = orientationArray;
                }
                else
                {
                    dictionary[PdfNames.O] = null;
                }
            }
        }

        public double Opacity
        {
            get
            {
                // Reads 0.5 when /PO is absent, which is the same value the public constructor
                // writes.
                return dictionary.GetKeyValueAsNumber("/PO", 0.5);
            }
            set
            {
                // Values are clamped to 0–1, so -0.3 is stored as 0 and 1.7 as 1.
                if (value < 0)
                    value = 0;
                if (value > 1)
                    value = 1;
                dictionary[PdfNames.PO] = new PdfCosNumber(value);
            }
        }

        public PdfRgbColor Color
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = dictionary[PdfNames.PC] as PdfCosArray;
                if (colorArray != null)
                {
                    // The array holds four elements: a colour-space name, then R, G and B.
                    // Decoding starts at index 1, and the name at index 0 is not checked.
                    if (colorArray.Length == 4)
                    {
                        byte r = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                        byte g = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);
                        byte b = (byte)(colorArray.GetElementAsNumber(3) * 255 + 0.5);
                        color = new PdfRgbColor(r, g, b);
                    }
                }
                return color;
            }
            set
            {
                if (value != null)
                {
                    PdfCosArray colorArray = new PdfCosArray();
                    // The colour-space name goes first so the layout matches what the getter
                    // expects: /DeviceRGB followed by three components in the 0–1 range.
                    colorArray.Add(new PdfCosName("/DeviceRGB"));
                    colorArray.Add(new PdfCosNumber(value.R / 255.0));
                    colorArray.Add(new PdfCosNumber(value.G / 255.0));
                    colorArray.Add(new PdfCosNumber(value.B / 255.0));
                    dictionary[PdfNames.PC] = colorArray;
                }
                else
                {
                    dictionary[PdfNames.PC] = null;
                }
            }
        }

        public bool VisibleIntersection
        {
            get
            {
                // Reads false when /IV is absent.
                return dictionary.GetKeyValueAsBool("/IV", false);
            }
            set
            {
                dictionary[PdfNames.IV] = new PdfCosBoolean(value);
            }
        }

        public PdfRgbColor IntersectionColor
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = dictionary[PdfNames.IC] as PdfCosArray;
                if (colorArray != null)
                {
                    // Uses the same four-element layout as Color, but stored under /IC.
                    if (colorArray.Length == 4)
                    {
                        byte r = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                        byte g = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);
                        byte b = (byte)(colorArray.GetElementAsNumber(3) * 255 + 0.5);
                        color = new PdfRgbColor(r, g, b);
                    }
                }
                return color;
            }
            set
            {
                if (value != null)
                {
                    PdfCosArray colorArray = new PdfCosArray();
                    colorArray.Add(new PdfCosName("/DeviceRGB"));
                    colorArray.Add(new PdfCosNumber(value.R / 255.0));
                    colorArray.Add(new PdfCosNumber(value.G / 255.0));
                    colorArray.Add(new PdfCosNumber(value.B / 255.0));
                    dictionary[PdfNames.IC] = colorArray;
                }
                else
                {
                    dictionary[PdfNames.IC] = null;
                }
            }
        }
    }
}
