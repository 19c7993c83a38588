/*
 * Wraps one embedded file of a PDF portfolio and exposes its bytes, file name, MIME type,
 * description, dates, collection-item attributes and parent folder as properties. Most of this
 * state lives in a ComponentContext whose EmbeddedFiles holds an EmbeddedFileStream. The getters
 * walk that chain and fall back to null or DateTime.MinValue when a link is missing, while the
 * payload, MIME type and date setters first create any missing link. A separate PdfCosString name
 * is kept equal to FileName, and PdfPortfolioItemCollection stores it beside the item's file
 * specification dictionary in its names array. Attributes are mirrored into the CI entry of that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;


namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// PdfPortfolioItem represents the portfolio item in the PDF document.
    /// </summary>
    public class PdfPortfolioItem
    {
        #region Members

        /// <summary>
        /// File specification wrapper that the payload, name, MIME type, description and date
        /// properties read or write through, either directly or via its EmbeddedFiles.File chain.
        /// </summary>
        ComponentContext mFileSpecification;
        /// <summary>
        /// Name paired with the file specification in the collection's names array; FileName's
        /// setter keeps its Value equal to the file name.
        /// </summary>
        PdfCosString name;
        /// <summary>
        /// Null unless the loaded dictionary has a CI dictionary or Attributes is assigned.
        /// </summary>
        PdfPortfolioItemAttributes pdfPortfolioItemAttributes;
        /// <summary>
        /// Held only in memory; assigning Folder writes nothing into the file specification.
        /// </summary>
        PdfPortfolioFolder mParent;

        #endregion //Members

        #region Constructors

        /// <summary>
        /// Initializes an instance of the PdfPortfolioItem class.
        /// </summary>
        public PdfPortfolioItem()
        {
            // Builds the stream, then the embedded-files dictionary, then the file specification,
            // so the getters below find every link present on a new item.
            EmbeddedFileStream embeddedFileStream = new EmbeddedFileStream();
            EmbeddedFilesDictionary embeddedFile = new EmbeddedFilesDictionary();
            embeddedFile.File = embeddedFileStream;
            mFileSpecification = new ComponentContext();
            mFileSpecification.EmbeddedFiles = embeddedFile;

            // Starts empty; PdfPortfolioItemCollection.InsertItem replaces an empty value with the
            // current tick count followed by the item count.
            name = new PdfCosString();

            // One captured time is used for both dates, so a new item's creation and modification
            // dates are equal.
            DateTime time = DateTime.Now;
            CreationDate = time;
            ModifyDate = time;
        }
 
        /// <summary>
        /// Wraps a file specification dictionary read from the document and writes no dates. The
        /// name stays empty until the collection assigns InnerName from the string that precedes
        /// the dictionary in the names array.
        /// </summary>
        internal PdfPortfolioItem(PdfCosDictionary dictionary)
        {
            name = new PdfCosString();
            mFileSpecification = new ComponentContext(dictionary);
            // If the CI entry is absent or is not a dictionary, Attributes stays null.
            PdfCosDictionary ciDictionay = dictionary[PdfNames.CI] as PdfCosDictionary;
            if (ciDictionay != null)
            {
                pdfPortfolioItemAttributes = new PdfPortfolioItemAttributes(ciDictionay);
            }
        }

        /// <summary>
        /// Chains to the public constructor, so the chain exists and the dates are set there and
        /// then stamped again by the Payload setter.
        /// </summary>
        internal PdfPortfolioItem(byte[] data)
            : this()
        {
            Payload = data;
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Lets the collection place this wrapper's Dictionary in its names array.
        /// </summary>
        internal ComponentContext InnerFileSpecification
        {
            get { return mFileSpecification; }
            set { mFileSpecification = value; }
        }

        /// <summary>
        /// Replacing this object changes what the collection stores as the key; FileName's setter
        /// then updates the new object.
        /// </summary>
        internal PdfCosString InnerName
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// gets or sets the input binary data,encapsulated in the current PdfPortfolioItem object.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                // Returns null rather than throwing when any link of the chain is missing.
                byte[] payload = null;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFiles != null)
                    {
                        if (mFileSpecification.EmbeddedFiles.File != null)
                        {
                            payload = mFileSpecification.EmbeddedFiles.File.Data;
                        }
                    }
                }
                return payload;
            }
            set
            {
                // An empty array passes this check; only null is rejected.
                if (value == null)
                {
                    throw new ArgumentNullException("Data");
                }

                // Missing links are created in order, so the assignment below always has a stream
                // to write to.
                if (mFileSpecification == null)
                {
                    mFileSpecification = new ComponentContext();
                }

                if (mFileSpecification.EmbeddedFiles == null)
                {
                    mFileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (mFileSpecification.EmbeddedFiles.File == null)
                {
                    mFileSpecification.EmbeddedFiles.File = new EmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFiles.File.Data = value;

                // Setting the payload restamps both dates with the current time, overwriting any
                // creation date assigned earlier.
                mFileSpecification.EmbeddedFiles.File.CreationDate = DateTime.Now;
                mFileSpecification.EmbeddedFiles.File.ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets the file name of the item.
        /// </summary>
        public string FileName
        {
            get
            {
                return mFileSpecification.FileName;
            }
            set
            {
                // Writes only when the value changes, keeping the file specification's file name
                // and the collection key identical.
                if (value != this.FileName)
                {
                    mFileSpecification.FileName = value;
                    name.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mime type for the embedded file.
        /// </summary>
        public string MimeType
        {
            get
            {
                string mimeType = null;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFiles != null)
                    {
                        if (mFileSpecification.EmbeddedFiles.File != null)
                        {
                            mimeType = mFileSpecification.EmbeddedFiles.File.MimeType;
                        }
                    }
                }

                return mimeType;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new ComponentContext();
                }

                if (mFileSpecification.EmbeddedFiles == null)
                {
                    mFileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (mFileSpecification.EmbeddedFiles.File == null)
                {
                    mFileSpecification.EmbeddedFiles.File = new EmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFiles.File.MimeType = value;

                // Changing the MIME type updates only the modification date.
                mFileSpecification.EmbeddedFiles.File.ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets the Description of the portfolio item.
        /// </summary>
        public string Description
        {
            get { return mFileSpecification.Description; }
            set
            {
                mFileSpecification.Description = value;
                // Goes through the ModifyDate property, which creates the embedded file chain if
                // it is missing.
                ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets the embedded file creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                // Returns DateTime.MinValue when any link of the chain is missing.
                DateTime result = DateTime.MinValue;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFiles != null)
                    {
                        if (mFileSpecification.EmbeddedFiles.File != null)
                        {
                            result = mFileSpecification.EmbeddedFiles.File.CreationDate;
                        }
                    }
                }
                return result;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new ComponentContext();
                }

                if (mFileSpecification.EmbeddedFiles == null)
                {
                    mFileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (mFileSpecification.EmbeddedFiles.File == null)
                {
                    mFileSpecification.EmbeddedFiles.File = new EmbeddedFileStream();
                }

                // Only the stream's creation date changes; the modification date is left as it
                // was.
                mFileSpecification.EmbeddedFiles.File.CreationDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the file modification date.
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                DateTime result = DateTime.MinValue;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFiles != null)
                    {
                        if (mFileSpecification.EmbeddedFiles.File != null)
                        {
                            result = mFileSpecification.EmbeddedFiles.File.ModifyDate;
                        }
                    }
                }
                return result;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new ComponentContext();
                }

                if (mFileSpecification.EmbeddedFiles == null)
                {
                    mFileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (mFileSpecification.EmbeddedFiles.File == null)
                {
                    mFileSpecification.EmbeddedFiles.File = new EmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFiles.File.ModifyDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attributes of the current portfolio item.
        /// </summary>
        public PdfPortfolioItemAttributes Attributes
        {
            get
            {
                return pdfPortfolioItemAttributes;
            }
            set
            {
                // Skips the dictionary write when the assigned value equals the current one, for
                // example when null is assigned to an item that has no attributes.
                if (!Equals(pdfPortfolioItemAttributes, value))
                {
                    pdfPortfolioItemAttributes = value;

                    if (pdfPortfolioItemAttributes != null)
                    {
                        // Stores the attributes object's Dictionary under the CI key of the file
                        // specification dictionary.
                        mFileSpecification.Dictionary[PdfNames.CI] = pdfPortfolioItemAttributes.Dictionary;
                    }
                    else
                    {
                        // Assigns null to the CI key instead of calling Remove.
                        mFileSpecification.Dictionary[PdfNames.CI] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent folder of the item.
        /// </summary>
        public PdfPortfolioFolder Folder
        {
            get { return mParent; }
            set { mParent = value; }
        }

        #endregion //Properties 
    }
}
