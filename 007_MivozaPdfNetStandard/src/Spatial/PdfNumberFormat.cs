using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// A dictionary specifying how to format and convert a number to real-world units.
    /// </summary>
    /// <remarks>
    /// Number formatting dictionary does not need to be used directly in normal circumstances; it is created by
    /// <see cref="PdfNumberFormatCollection">PdfNumberFormatCollection</see>.
    /// </remarks>
    public class PdfNumberFormat
    {
        private PdfCosDictionary cosNumberFormat;

       
        public PdfNumberFormat()
        {
            cosNumberFormat = new PdfCosDictionaryContainer();
            // A new format starts with only its Type; every other key reads back as its getter's
            // fallback until it is set.
            cosNumberFormat[PdfNames.Type] = PdfNames.NumberFormat;
        }

        
        internal PdfNumberFormat(PdfCosDictionary cosDictionary)
        {
            cosNumberFormat = cosDictionary;
        }

       
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosNumberFormat;
            }
        }

        
        /// <summary>
        /// Label for displaying the unit represented in the number format.
        /// </summary>
        public string MeasureUnit
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsString("/U", null);
            }
            set
            {
                if (value == null)
                {
                    // Unlike the other labels, the unit label cannot be cleared.
                    throw new ArgumentNullException("MeasureUnit");
                }
                cosNumberFormat[PdfNames.U] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Conversion factor, which specifies how many units correspond to one unit in this number format.
        /// </summary>
        public double ConversionFactor
        {
            get
            {
                // Returns 0.0 when C is absent.
                return cosNumberFormat.GetKeyValueAsNumber("/C", 0.0d);
            }
            set
            {
                cosNumberFormat[PdfNames.C] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Decimal fraction display option.
        /// </summary>
        public PdfFractionDisplay FractionDisplay
        {
            get
            {
                PdfFractionDisplay result = PdfFractionDisplay.Decimal;
                // A missing F is read as D, and any name other than F, R or T also gives Decimal.
                string pDFName = cosNumberFormat.GetKeyValueAsString("/F", "/D");
                switch (pDFName)
                {
                    case "/F":
                        result = PdfFractionDisplay.Fraction;
                        break;
                    case "/R":
                        result = PdfFractionDisplay.Round;
                        break;
                    case "/T":
                        result = PdfFractionDisplay.Truncate;
                        break;
                }
                return result;
            }
            set
            {
                // A value outside these four cases leaves F unchanged.
                switch (value)
                {
                    case PdfFractionDisplay.Decimal:
                        cosNumberFormat[PdfNames.F] = PdfNames.D;
                        break;
                    case PdfFractionDisplay.Fraction:
                        cosNumberFormat[PdfNames.F] = PdfNames.F;
                        break;
                    case PdfFractionDisplay.Round:
                        cosNumberFormat[PdfNames.F] = PdfNames.R;
                        break;
                    case PdfFractionDisplay.Truncate:
                        cosNumberFormat[PdfNames.F] = PdfNames.T;
                        break;
                }
            }
        }

        /// <summary>
        /// Denominator for the displayed fraction, for example a value of 100 would display the calculated value between a quarter and a third rounded to 85/100. This value only applies when FractionDisplay is set to PdfFractionDisplay.Fraction, otherwise a value of zero or ten must be specified depending on whether decimal representation (rather than rounded or strictly fractional) is required.
        /// </summary>
        /// <remarks>
        /// The default value is 10.
        /// </remarks>
        public int Precision
        {
            get
            {
                // Precision and Denominator share the D key, and -1 means the key is absent.
                return cosNumberFormat.GetKeyValueAsInt("/D", -1);
            }
            set
            {
                // Accepts any multiple of ten, including 0 and negatives such as -10, since -10 %
                // 10 is 0.
                if ((value % 10) != 0)
                {
                    throw new ArgumentOutOfRangeException("Precision");
                }
                cosNumberFormat[PdfNames.D] = new PdfCosNumber((double)value);
            }
        }

        /// <summary>
        /// Denominator for the displayed fraction, for example a value of 100 would display the calculated value between a quarter and a third rounded to 85/100. This value only applies when FractionDisplay is set to PdfFractionDisplay.Fraction, otherwise a value of zero or ten should be used depending on whether decimal representation (rather than rounded or strictly fractional) is required.
        /// </summary>
        public int Denominator
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsInt("/D", -1);
            }
            set
            {
                // Only zero is rejected here, so Denominator accepts values that Precision
                // refuses, for example 16.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("Denominator");
                }
                cosNumberFormat[PdfNames.D] = new PdfCosNumber((double)value);
            }
        }

        /// <summary>
        /// Indicates whether fraction (result of conversion factor) shall be reduced to its simpest (reduced) form. This value only applies when FractionDisplay is set to PdfFractionDisplay.Fraction.
        /// </summary>
        /// <remarks>
        /// The default value is false.
        /// </remarks>
        public bool ReduceFraction
        {
            get
            {
                // Falls back to false when FD is absent.
                return cosNumberFormat.GetKeyValueAsBool("/FD", false);
            }
            set
            {
                cosNumberFormat[PdfNames.FD] = value ? PdfCosBoolean.True : PdfCosBoolean.False;
            }
        }

        /// <summary>
        /// Thousands separator.
        /// </summary>
        public string ThousandsSeparator
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsString("/RT", null);
            }
            set
            {
                // Null is handed to the dictionary as it is rather than as an empty string; RD, PS
                // and SS follow the same rule.
                if (value != null)
                {
                    cosNumberFormat[PdfNames.RT] = new PdfCosString(value);
                }
                else
                {
                    cosNumberFormat[PdfNames.RT] = null;
                }
            }
        }

        /// <summary>
        /// Decimal separator.
        /// </summary>
        public string DecimalSeparator
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsString("/RD", null);
            }
            set
            {
                if (value != null)
                {
                    cosNumberFormat[PdfNames.RD] = new PdfCosString(value);
                }
                else
                {
                    cosNumberFormat[PdfNames.RD] = null;
                }
            }
        }

        /// <summary>
        /// Prefix; a label prepended to the front of the displayed unit.
        /// </summary>
        public string Prefix
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsString("/PS", null);
            }
            set
            {
                if (value != null)
                {
                    cosNumberFormat[PdfNames.PS] = new PdfCosString(value);
                }
                else
                {
                    cosNumberFormat[PdfNames.PS] = null;
                }
            }
        }

        /// <summary>
        /// Suffix; a label appended to the end of the displayed unit.
        /// </summary>
        public string Suffix
        {
            get
            {
                return cosNumberFormat.GetKeyValueAsString("/SS", null);
            }
            set
            {
                if (value != null)
                {
                    cosNumberFormat[PdfNames.SS] = new PdfCosString(value);
                }
                else
                {
                    cosNumberFormat[PdfNames.SS] = null;
                }
            }
        }

        /// <summary>
        /// Indicates whether the unit label is a prefix (true) or suffix (false) to the displayed unit.
        /// </summary>
        /// <remarks>
        /// The default value is false.
        /// </remarks>
        public bool DisplayMeasureUnitAsPrefix
        {
            get
            {
                // Only the name P reads as true; a missing O defaults to S, meaning suffix.
                return cosNumberFormat.GetKeyValueAsString("/O", "/S") == "/P";
            }
            set
            {
                // Always writes an explicit P or S, even for the default false.
                cosNumberFormat[PdfNames.O] = value ? PdfNames.P : PdfNames.S;
            }
        }
    }
}
