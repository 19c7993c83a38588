/*
 * Wraps a 3D background dictionary and converts its colour between an RGB byte colour and a
 * three-number array under /C, with an extend flag under /EA. The public constructor writes
 * subtype SC, a type name, colour space DeviceRGB, EA false and white [1 1 1]. The internal
 * constructor adopts an existing dictionary.
 */
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DBackground
    {
        PdfCosDictionary dictionary;
        public Pdf3DBackground()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Subtype] = PdfNames.SC;
            dictionary[PdfNames.Type] = PdfNames._3DBG;
            dictionary[PdfNames.CS] = PdfNames.DeviceRGB;
            dictionary[PdfNames.EA] = new PdfCosBoolean(false);
            PdfCosArray colorArray = new PdfCosArray(new double[] { 1, 1, 1 });
            dictionary[PdfNames.C] = colorArray;
        }

        internal Pdf3DBackground(PdfCosDictionary dictionary)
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

        public PdfRgbColor Color
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = dictionary[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    // Only an array of exactly three numbers is decoded. Any other length returns
                    // null.
                    if (colorArray.Length == 3)
                    {
                        // Adding 0.5 before the truncating byte cast rounds to the nearest value.
                        // For example, 0.5 gives 127.5 + 0.5 = 128, and 0.2 gives 51 + 0.5 = 51.5,
                        // which truncates to 51.
                        byte r = (byte)(colorArray.GetElementAsNumber(0) * 255 + 0.5);
                        byte g = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                        byte b = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);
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
                    // Each byte is scaled to the 0–1 range. R = 128 becomes about 0.50196, which
                    // the getter turns back into 128.5 and truncates to 128, so the value survives
                    // a round trip.
                    colorArray.Add(new PdfCosNumber(value.R / 255.0));
                    colorArray.Add(new PdfCosNumber(value.G / 255.0));
                    colorArray.Add(new PdfCosNumber(value.B / 255.0));
                    dictionary[PdfNames.C] = colorArray;
                }
                else
                {
                    // A null colour writes null under /C, and the getter then returns null.
                    dictionary[PdfNames.C] = null;
                }
            }
        }

        public bool Extend
        {
            get
            {
                // Reads false when /EA is absent.
                return dictionary.GetKeyValueAsBool("/EA", false);
            }
            set
            {
                dictionary[PdfNames.EA] = new PdfCosBoolean(value);
            }
        }
    }
}
