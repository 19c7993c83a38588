/*
 * Wraps a 3D animation style dictionary whose style, play count and time multiplier are read from
 * and written to it directly. The public constructor builds a new dictionary holding a type name,
 * Subtype /None and TM 1. The internal constructor adopts an existing one unchanged. The
 * dictionary field is the only storage, so replacing it through CosDictionary redirects every
 * later read and write.
 */
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DAnimation
    {
        PdfCosDictionary dictionary;
        public Pdf3DAnimation()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Type] = PdfNames._3DAnimationStyle;
            dictionary[PdfNames.Subtype] = PdfNames.None;
            dictionary[PdfNames.TM] = new PdfCosNumber(1);
        }

        internal Pdf3DAnimation(PdfCosDictionary dictionary)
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

        public Pdf3DAnimationStyle Style
        {
            get
            {
                Pdf3DAnimationStyle style = Pdf3DAnimationStyle.None;
                // A missing Subtype defaults to "/None". An unrecognised name also leaves the
                // style at None.
                string type = dictionary.GetKeyValueAsString("/Subtype", "/None");
                if (type == "/None")
                    style = Pdf3DAnimationStyle.None;
                else if (type == "/Linear")
                    style = Pdf3DAnimationStyle.Linear;
                else if (type == "/Oscillating")
                    style = Pdf3DAnimationStyle.Oscillating;
                return style;
            }
            set
            {
                // The enum member's name is written with a leading slash, so Linear becomes
                // "/Linear", which the getter maps back. Renaming an enum member therefore changes
                // the written name and stops the getter from recognising it.
                dictionary[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }

        public int PlayCount
        {
            get
            {
                // Reads 0 when /PC is absent.
                return dictionary.GetKeyValueAsInt("/PC", 0);
            }
            set
            {
                dictionary[PdfNames.PC] = new PdfCosNumber(value);
            }
        }

        public double TimeMultiplier
        {
            get
            {
                return dictionary.GetKeyValueAsNumber("/TM", 1);
            }
            set
            {
                // Zero and negative values are replaced by 1, so -2 is stored as 1. This matches
                // the getter's default for a missing /TM.
                if (value <= 0)
                    value = 1;
                dictionary[PdfNames.TM] = new PdfCosNumber(value);
            }
        }
    }
}
