using System;
using System.ComponentModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    /// <summary>
    /// Base class of PDF functions (PDF 32000-1, 7.10): a sample (type 0), exponential (type 2), stitching (type 3)
    /// or PostScript calculator (type 4) function over its function dictionary or stream.
    /// </summary>
    public abstract class PdfFunction
    {
        /// <summary>
        /// The function dictionary (a stream for sample and PostScript functions).
        /// </summary>
        protected PdfCosDictionary cosDictionary;

        /// <summary>
        /// Creates a function over a new function dictionary (a stream for sample and PostScript functions).
        /// </summary>
        protected PdfFunction()
        {
            if (this is PdfSampleFunction || this is PdfPostScriptFunction)
            {
                this.cosDictionary = new PdfCosStream();
            }
            else
            {
                this.cosDictionary = new PdfCosDictionary();
            }
        }

        /// <summary>
        /// Creates a function over an existing function dictionary or stream.
        /// </summary>
        /// <param name="cosFunction">The function dictionary.</param>
        protected PdfFunction(PdfCosDictionary cosFunction)
        {
            if (cosFunction == null)
            {
                throw new ArgumentNullException("cosFunction");
            }

            this.cosDictionary = cosFunction;
        }

        /// <summary>
        /// Gets or sets the domain: a minimum and a maximum per input.
        /// </summary>
        public double[] Domain
        {
            get
            {
                PdfCosArray domain = this.cosDictionary[PdfNames.Domain] as PdfCosArray;
                return domain != null ? domain.ToDoubleArray() : null;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Domain");
                }

                this.cosDictionary[PdfNames.Domain] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets the range: a minimum and a maximum per output; null when outputs are not clipped.
        /// </summary>
        public double[] Range
        {
            get
            {
                PdfCosArray range = this.cosDictionary[PdfNames.Range] as PdfCosArray;
                return range != null ? range.ToDoubleArray() : null;
            }

            set
            {
                this.cosDictionary[PdfNames.Range] = value == null ? null : new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets the function dictionary.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionary CosFunction
        {
            get { return this.cosDictionary; }
        }

        /// <summary>
        /// Gets the function dictionary (same as CosFunction).
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
        }

        /// <summary>
        /// Gets the number of inputs (same as InputCount).
        /// </summary>
        internal int NumberOfInputs
        {
            get { return this.InputCount; }
        }

        /// <summary>
        /// Gets the number of outputs (same as OutputCount).
        /// </summary>
        internal int NumberOfOutputs
        {
            get { return this.OutputCount; }
        }

        /// <summary>
        /// Gets the number of inputs: half the length of the domain.
        /// </summary>
        protected int InputCount
        {
            get
            {
                double[] domain = this.Domain;
                return domain != null ? domain.Length / 2 : 1;
            }
        }

        /// <summary>
        /// Gets the number of outputs: half the length of the range.
        /// </summary>
        protected virtual int OutputCount
        {
            get
            {
                double[] range = this.Range;
                return range != null ? range.Length / 2 : 0;
            }
        }

        /// <summary>
        /// Computes the outputs for the given inputs.
        /// </summary>
        /// <param name="input">One value per input.</param>
        /// <returns>One value per output.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract double[] Calculate(double[] input);

        /// <summary>
        /// Creates the function object for a function dictionary or stream according to its /FunctionType;
        /// null when the object is not a function.
        /// </summary>
        internal static PdfFunction CreateFromCosFunction(PdfCosObject cosFunction)
        {
            PdfCosDictionary dictionary = cosFunction as PdfCosDictionary;
            if (dictionary == null)
            {
                return null;
            }

            PdfCosNumber functionType = dictionary[PdfNames.FunctionType] as PdfCosNumber;
            if (functionType == null)
            {
                return null;
            }

            switch ((int)functionType.Value)
            {
                case 0:
                    return new PdfSampleFunction(dictionary);
                case 2:
                    return new PdfExponentialFunction(dictionary);
                case 3:
                    return new PdfStitchingFunction(dictionary);
                case 4:
                    return new PdfPostScriptFunction(dictionary);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Clips a value to [min, max].
        /// </summary>
        internal static double Clip(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}
