/*
 * Holds the collection-item attributes of one portfolio item as a PDF dictionary of type
 * CollectionItem, which PdfPortfolioItem stores under its CI key. The string indexer maps a
 * caller's plain key to a PDF name by escaping it with StubType.EscapeName and prefixing a slash.
 * Keys strips that slash and applies StubType.UnescapeName. The Type entry is hidden from Keys,
 * and the indexer refuses to set it.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Encapsulates the PDF attributes of a portfolio item in the PDF document.
    /// </summary>
    public class PdfPortfolioItemAttributes
    {
        #region Members

        /// <summary>
        /// Created by the parameterless constructor, or adopted from the caller by the internal
        /// one.
        /// </summary>
        PdfCosDictionary dictionary;

        #endregion //Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfPortfolioItemAttributes class.
        /// </summary>
        public PdfPortfolioItemAttributes()
        {
            dictionary = new PdfCosDictionary();

            // Marks the dictionary as a collection item; Keys leaves this entry out.
            dictionary[PdfNames.Type] = PdfNames.CollectionItem;
        }

        internal PdfPortfolioItemAttributes(PdfCosDictionary dictionary)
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
        /// Gets or sets the value for a given key in the attributes collection.
        /// </summary>
        /// <param name="attributeKey">The key of the collection attribute.</param>
        public PdfCosObject this[string attributeKey]
        {
            get
            {
                if (String.IsNullOrEmpty(attributeKey))
                {
                    throw new System.ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                // For "Size", the lookup key is "/" followed by StubType.EscapeName("Size").
                attributeKey = "/" + StubType.EscapeName(attributeKey);

                return dictionary[attributeKey];
            }
            set
            {
                if (String.IsNullOrEmpty(attributeKey))
                {
                    throw new System.ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                // The check runs on the raw key before escaping, so only exactly "Type" is
                // refused.
                if (attributeKey == "Type")
                {
                    throw new System.ArgumentException("'Type' is a reserved key, it cannot be used as an attribute key.", "attributeKey");
                }

                attributeKey = "/" + StubType.EscapeName(attributeKey);

                // Assigning null removes the entry rather than storing a null value.
                if (value != null)
                {
                    dictionary[attributeKey] = value;
                }
                else
                {
                    dictionary.Remove(attributeKey);
                }
            }
        }

        /// <summary>
        /// Gets all the keys of the collection.
        /// </summary>
        public string[] Keys
        {
            get
            {
                List<string> result = new List<string>();

                string[] keys = dictionary.Keys;

                for (int i = 0; i < keys.Length; i++)
                {
                    // Skips the reserved entry; every other key loses its leading slash and is
                    // passed through StubType.UnescapeName.
                    if (keys[i] != "/Type")
                    {
                        string key = StubType.UnescapeName(keys[i].Substring(1));

                        result.Add(key);
                    }
                }

                return result.ToArray();
            }
        }

        #endregion //Properties  
    }
}
