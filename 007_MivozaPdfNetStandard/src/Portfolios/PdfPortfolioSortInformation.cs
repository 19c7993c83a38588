/*
 * Holds a portfolio's sort specification as a PDF dictionary of type CollectionSort, exposing its
 * S entry as field names and its A entry as per-field ascending flags. Both getters accept either
 * an array or a single value and return null when the entry is absent, while both setters write
 * arrays. Field names are stored as PDF names made by prefixing a slash to the StubType.EscapeName
 * result. They are read back by stripping the slash and applying StubType.UnescapeName.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Encapsulates the sort specifications of a PDF portfolio. 
    /// </summary>
    public class PdfPortfolioSortInformation
    {
        #region Members

        /// <summary>
        /// Created with its Type entry by the public constructor, or adopted from the document by
        /// the internal one.
        /// </summary>
        PdfCosDictionary dictionary;

        #endregion //Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfPortfolioSortInformation class.
        /// </summary>
        public PdfPortfolioSortInformation()
        {
            dictionary = new PdfCosDictionary();

            dictionary[PdfNames.Type] = PdfNames.CollectionSort;
        }

        internal PdfPortfolioSortInformation(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        #endregion //Constructors

        #region Properties

        internal PdfCosDictionary Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// Gets or sets the sort orders.
        /// </summary>
        public bool[] Ascending
        {
            get
            {
                bool[] result = null;

                // A may be an array or a single boolean; a lone boolean is wrapped in a
                // one-element array so both forms are read the same way.
                PdfCosArray array = dictionary[PdfNames.A] as PdfCosArray;

                if(array == null)
                {
                    PdfCosBoolean cosBool = dictionary[PdfNames.A] as PdfCosBoolean;
                    if(cosBool != null)
                    {
                        array = new PdfCosArray();
                        array.Add(cosBool);
                    }
                }

                if (array != null)
                {
                    result = new bool[array.Length];

                    for(int i = 0; i < result.Length; i++)
                    {
                        PdfCosBoolean item = array[i] as PdfCosBoolean;
                        if (item != null)
                        {
                            result[i] = item.Value;
                        }
                        else
                        {
                            // Elements that are not booleans read as true; for example, an A array
                            // of false and 5 gives {false, true}.
                            result[i] = true;
                        }
                    }
                }
                // Null when A is missing or is neither an array nor a boolean.
                return result;
            }
            set
            {
                // A null or empty array clears the order by assigning null to A, whereas
                // SortFields throws for the same input.
                if (value == null || value.Length == 0)
                {
                    dictionary[PdfNames.A] = null;
                    return;
                }

                // Even one flag is written as an array, so {false} becomes a one-element array
                // holding false.
                PdfCosArray array = new PdfCosArray();

                for(int i = 0; i < value.Length; i++)
                {
                    array.Add(new PdfCosBoolean(value[i]));
                }

                dictionary[PdfNames.A] = array;
            }
        }

        /// <summary>
        /// Gets or sets the sort fields clauses.
        /// </summary>
        public string[] SortFields
        {
            get
            {
                string[] result = null;

                PdfCosArray array = dictionary[PdfNames.S] as PdfCosArray;

                // A single name in S is wrapped in the same way as a single flag in A.
                if(array == null)
                {
                    PdfCosName cosName = dictionary[PdfNames.S] as PdfCosName;
                    if(cosName != null)
                    {
                        array = new PdfCosArray();
                        array.Add(cosName);
                    }
                }

                if (array != null)
                {
                    result = new string[array.Length];

                    for (int i = 0; i < result.Length; i++)
                    {
                        string attributeKey = array.GetElementAsString(i);

                        // A leading slash is removed before unescaping, mirroring the prefix the
                        // setter adds.
                        if (attributeKey.StartsWith("/"))
                        {
                            attributeKey = attributeKey.Substring(1);
                        }

                        attributeKey = StubType.UnescapeName(attributeKey);

                        result[i] = attributeKey;
                    }
                }

                return result;
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    // Empty arrays are rejected too, so S always holds at least one name after a
                    // successful set.
                    throw new ArgumentNullException("SortFields", "SortFields property cannot be null or empty.");
                }

                PdfCosArray array = new PdfCosArray();

                for(int i = 0; i < value.Length; i++)
                {
                    // For "Size", the stored name is "/" followed by StubType.EscapeName("Size").
                    string val = "/" + StubType.EscapeName(value[i]);
                    array.Add(new PdfCosName(val));
                }

                dictionary[PdfNames.S] = array;
            }
        }

        #endregion //Properties  
    }
}
