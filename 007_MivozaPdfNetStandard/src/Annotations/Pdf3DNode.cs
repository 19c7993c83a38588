/*
 * Wraps a 3D node dictionary holding a name under /N, opacity under /O, visibility under /V and a
 * 12-number matrix under /M. The public constructor creates an empty container and sets only the
 * opacity, while the internal one adopts an existing dictionary. Setters enforce their
 * preconditions by throwing for an empty name or a matrix of the wrong length, and by clamping
 * opacity. Getters fall back to defaults when keys are missing.
 */
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DNode
    {
        PdfCosDictionary dictionary;
        public Pdf3DNode()
        {
            dictionary = new PdfCosDictionaryContainer();
            // The setter clamps 100 to 1, so a new node stores an opacity of 1.
            Opacity = 100;
        }

        internal Pdf3DNode(PdfCosDictionary dictionary)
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

        public string Name
        {
            get
            {
                // Returns null when /N is absent.
                return dictionary.GetKeyValueAsString("/N", null);
            }
            set
            {
                // Both null and "" throw ArgumentNullException. A blank name therefore cannot be
                // written, but it can still be read back as null.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("Name", "Name cannot be null or empty.");
                dictionary[PdfNames.N] = new PdfCosString(value);
            }
        }

        public double Opacity
        {
            get
            {
                // Reads 1 when /O is absent.
                return dictionary.GetKeyValueAsNumber("/O", 1);
            }
            set
            {
                // Values are clamped to 0–1, so -0.2 is stored as 0 and 100 as 1.
                if (value < 0)
                    value = 0;
                if (value > 1)
                    value = 1;
                dictionary[PdfNames.O] = new PdfCosNumber(value);
            }
        }

        public bool Visible
        {
            get
            {
                // Reads true when /V is absent.
                return dictionary.GetKeyValueAsBool("/V", true);
            }
            set
            {
                dictionary[PdfNames.V] = new PdfCosBoolean(value);
            }
        }

        public double[] Matrix
        {
            get
            {
                double[] values = null;
                PdfCosArray matrixArray = dictionary[PdfNames.M] as PdfCosArray;
                if (matrixArray != null)
                {
                    // Returns null when /M is absent or is not an array. Its length is not checked
                    // on read.
                    values = matrixArray.ToDoubleArray();
                }
                return values;
            }
            set
            {
                if (value != null)
                {
                    // Exactly 12 numbers are required. Any other length throws before the
                    // dictionary changes. Null writes null under /M.
                    if (value.Length != 12)
                        throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 12 elements.");
                    PdfCosArray matrixArray = new PdfCosArray(value);
                    dictionary[PdfNames.M] = matrixArray;
                }
                else
                {
                    dictionary[PdfNames.M] = null;
                }
            }
        }
    }
}
