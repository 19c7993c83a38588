/*
 * Implements a PDF stitching function (FunctionType 3) for one input. Bounds splits the Domain
 * into subdomains, and each subdomain is handled by the matching child in Functions. The Functions
 * collection wraps the dictionary's Functions array. Calculate clamps the input, picks the child
 * whose subdomain holds it, remaps the value through that child's Encode pair and returns the
 * child's result.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System.ComponentModel;

namespace Mivoza.Pdf.PdfFunctions
{
    public class PdfStitchingFunction : PdfFunction
    {
        #region Private Fields

        protected PdfFunctionCollection functions;

        #endregion

        internal PdfStitchingFunction(PdfCosDictionary cosDictionary)
            : base(cosDictionary)
        {
            // A loaded dictionary with no Functions array gets an empty one, so the collection
            // always has an array to wrap.
            PdfCosArray cosFunctionArray = cosDictionary[PdfNames.Functions] as PdfCosArray;

            if (cosFunctionArray == null)
            {
                cosFunctionArray = new PdfCosArray();
                cosDictionary[PdfNames.Functions] = cosFunctionArray;
            }

            this.functions = new PdfFunctionCollection(cosFunctionArray);
        }

        public PdfStitchingFunction()
        {
            var cosFunctionArray = new PdfCosArray();
            cosDictionary[PdfNames.Functions] = cosFunctionArray;
            this.functions = new PdfFunctionCollection(cosFunctionArray);

            cosDictionary[PdfNames.FunctionType] = new PdfCosNumber(3);
        }

        #region Public Properties

        public PdfFunctionCollection Functions
        {
            get
            {
                return this.functions;
            }
        }

        public double[] Bounds
        {
            get
            {
                double[] result = null;

                var cosBounds = cosDictionary[PdfNames.Bounds] as PdfCosArray;
                if (cosBounds != null)
                    result = cosBounds.ToDoubleArray();

                return result;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Bounds");

                cosDictionary[PdfNames.Bounds] = new PdfCosArray(value);
            }
        }

        public double[] Encode
        {
            get
            {
                double[] result = null;

                var cosEncode = cosDictionary[PdfNames.Encode] as PdfCosArray;
                if (cosEncode != null)
                    result = cosEncode.ToDoubleArray();

                return result;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Encode");

                cosDictionary[PdfNames.Encode] = new PdfCosArray(value);
            }
        }

        #endregion

        #region Internal Methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            int i;
            double lbound, ubound;

            int functionCount = functions.Count;

            double[] bounds = this.Bounds;
            double[] domain = this.Domain;
            double[] encode = this.Encode;

            // With no Encode, every child receives its input rescaled to 0..1.
            if (encode == null)
            {
                encode = new double[2 * functionCount];

                for (i = 0; i < functionCount; i++)
                {
                    encode[2 * i] = 0;
                    encode[2 * i + 1] = 1;
                }
            }

            // The clamp writes into the caller's array, and that same array is later handed to the
            // child.
            input[0] = input[0] > domain[1] ? domain[1] : input[0] < domain[0] ? domain[0] : input[0];

            // The loop stops at the first bound above the input, and a value equal to a bound goes
            // right. With Domain [0,1] and Bounds [0.3,0.7], 0.5 gives i = 1, while 0.7 gives i =
            // 2.
            for (i = 0; i < functionCount - 1; i++)
            {
                if (input[0] < bounds[i])
                    break;
            }

            // A single child uses the whole Domain. Otherwise the outer subdomains take a Domain
            // edge and the inner ones take two neighbouring bounds.
            if (i == 0 && functionCount == 1)
            {
                lbound = domain[0];
                ubound = domain[1];
            }
            else if (i == 0)
            {
                lbound = domain[0];
                ubound = bounds[0];
            }
            else if (i == functionCount - 1)
            {
                lbound = bounds[functionCount - 2];
                ubound = domain[1];
            }
            else
            {
                lbound = bounds[i - 1];
                ubound = bounds[i];
            }

            // In the example above, i = 1 maps 0.5 from [0.3,0.7] into Encode pair 1, giving 0.5
            // with the default 0..1.
            input[0] = CommonHelpers.Interpolate(input[0], lbound, ubound, encode[2 * i], encode[2 * i + 1]);

            return functions[i].Calculate(input);
        }

        #endregion
    }
}
