using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    /// <summary>
    /// The functions of a stitching function, kept in step with its /Functions array.
    /// </summary>
    public class PdfFunctionCollection
    {
        private readonly PdfCosArray cosArray;
        private readonly List<PdfFunction> functions = new List<PdfFunction>();

        internal PdfFunctionCollection(PdfCosArray cosArray)
        {
            this.cosArray = cosArray;
            for (int i = 0; i < cosArray.Length; i++)
            {
                this.functions.Add(PdfFunction.CreateFromCosFunction(cosArray[i]));
            }
        }

        /// <summary>
        /// Gets the number of functions.
        /// </summary>
        public int Count
        {
            get { return this.functions.Count; }
        }

        /// <summary>
        /// Gets or sets the function at an index.
        /// </summary>
        public PdfFunction this[int index]
        {
            get
            {
                return this.functions[index];
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.functions[index] = value;
                this.cosArray[index] = value.CosFunction;
            }
        }

        /// <summary>
        /// Adds a function at the end.
        /// </summary>
        public void Add(PdfFunction function)
        {
            this.Insert(this.functions.Count, function);
        }

        /// <summary>
        /// Inserts a function at an index.
        /// </summary>
        public void Insert(int index, PdfFunction function)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            this.functions.Insert(index, function);
            this.cosArray.Insert(index, function.CosFunction);
        }

        /// <summary>
        /// Removes the function at an index.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.functions.RemoveAt(index);
            this.cosArray.RemoveAt(index);
        }

        /// <summary>
        /// Removes all functions.
        /// </summary>
        public void Clear()
        {
            this.functions.Clear();
            this.cosArray.Clear();
        }
    }
}
