using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using System.Collections.ObjectModel;


namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents an ordered collection of portfolio items.
    /// </summary>
    public class PdfPortfolioItemCollection : Collection<PdfPortfolioItem>
    {
        #region Members

        PdfCosArray mList;

        #endregion //Members

        #region Constructors

        /// <summary>
        ///  Initializes a new instance of PdfPortfolioItemCollection class.
        /// </summary>
        internal PdfPortfolioItemCollection(PdfCosDictionary grandparent)
        {
            PdfCosDictionary catalog = grandparent[PdfNames.Names] as PdfCosDictionary;

            if (catalog != null)
            {
                PdfCosDictionary dictionary = catalog[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                if (dictionary != null)
                {
                    mList = _ExtractNames(dictionary);
                }
            }

            if (mList == null)
            {
                mList = new PdfCosArray();
            }

            for (int i = 0; i < mList.Length; i += 2)
            {
                PdfPortfolioItem fileSpecification = new PdfPortfolioItem(mList[i + 1] as PdfCosDictionary);

                fileSpecification.InnerName = mList[i] as PdfCosString;
                base.InsertItem(i / 2, fileSpecification);
            }
        }

        #endregion //Constructors

        #region Properties

        internal PdfCosArray NamesArray
        {
            get { return mList; }
        }

        #endregion //Properties  

        #region Methods

        private PdfCosArray _ExtractNames(PdfCosDictionary dict)
        {
            PdfCosArray result = new PdfCosArray();

            _Flatten(result, dict);

            return result;
        }

        private void _Flatten(PdfCosArray result, PdfCosDictionary kids)
        {
            _Flatten(result, kids, new HashSet<PdfCosDictionary>());
        }

        private void _Flatten(PdfCosArray result, PdfCosDictionary kids, HashSet<PdfCosDictionary> visited)
        {
            if (kids == null || !visited.Add(kids))
            {
                return;
            }

            PdfCosArray nameArray = kids[PdfNames.Names] as PdfCosArray;

            if (nameArray != null)
            {
                // Each embedded file has a text string file name and file specification
                // http://livedocs.adobe.com/livecycle/9.0/help/help.jsp?topic=/com.adobe.designer.help/help/LiveCycle_Designer_ES_HTML/Using/specialPDF_Embedded_Files.htm

                for (int i = 0; i < nameArray.Length; i += 2)
                {
                    PdfCosString name = nameArray[i] as PdfCosString;
                    PdfCosDictionary fileSpecDict = nameArray[i + 1] as PdfCosDictionary;

                    // may not need to check this, since it has to be... but let's have a safe guard
                    if (fileSpecDict != null)
                    {
                        result.Add(name);
                        result.Add(fileSpecDict);
                    }
                }
            }

            // Recursively store everything
            PdfCosArray kidsArray = kids[PdfNames.Kids] as PdfCosArray;

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;

                    _Flatten(result, kid, visited);
                }
            }
        }

        /// <summary>
        /// Inserts a portfolio item into the collection at the specified index.
        /// </summary>
        /// <param name="index">Index at which portfolio item has to be inserted.</param>
        /// <param name="newItem">The portfolio item to insert.</param>
        protected override void InsertItem(int index, PdfPortfolioItem newItem)
        {
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);

                if (String.IsNullOrEmpty(newItem.InnerName.Value))
                {
                    newItem.InnerName.Value = System.DateTime.Now.Ticks.ToString() + Count.ToString();
                }

                mList.Insert(index * 2, newItem.InnerName);
                mList.Insert(index * 2 + 1, newItem.InnerFileSpecification.Dictionary);
            }
        }

        /// <summary>
        /// Replaces the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace.</param>
        /// <param name="newItem">The item to replace the element at the specified index. The value can be null for reference types.</param>
        protected override void SetItem(int index, PdfPortfolioItem newItem)
        {
            base.SetItem(index, newItem);
            mList[index * 2] = newItem.InnerName;
            mList[index * 2 + 1] = newItem.InnerFileSpecification.Dictionary;
        }

        /// <summary>
        /// Removes a portfolio item from the collection at a specified index.
        /// </summary>
        /// <param name="index">Index of the portfolio item in the collection.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            mList.RemoveAt(index * 2 + 1);
            mList.RemoveAt(index * 2);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            mList.Clear();
            base.ClearItems();
        }

        internal void Sort()
        {
            PdfDocEncoding pdfDocEncoding = PdfDocEncoding.Instance;

            for (int i = 0; i < this.Count; i++)
            {
                this[i].InnerName.Value = pdfDocEncoding.GetString(pdfDocEncoding.GetBytes(this[i].InnerName.Value));
            }

            bool sorted = false;
            while (sorted == false)
            {
                sorted = true;
                for (int i = 0; i < this.Count - 1; i++)
                {
                    if (String.CompareOrdinal(this[i].InnerName.Value, this[i + 1].InnerName.Value) > 0)
                    {
                        PdfPortfolioItem current = this[i];
                        this[i] = this[i + 1];
                        this[i + 1] = current;
                        sorted = false;
                    }
                }
            }

        }


        /// <summary>
        /// Retrieves an item of specified key from the collection.
        /// </summary>
        /// <remarks>
        /// If the item is not present in the collection null is returned.
        /// </remarks>
        public PdfPortfolioItem this[string name]
        {
            get
            {
                PdfPortfolioItem result = null;

                for (int i = 0; i < Count; i++)
                {
                    if (this[i].InnerName.Value == name)
                    {
                        result = this[i];
                        break;
                    }
                }

                return result;
            }
        }

        #endregion //Methods 
    }
}
