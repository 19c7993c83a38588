using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;


namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// PdfPortfolioItem represents the portfolio item in the PDF document.
    /// </summary>
    public class PdfPortfolioItem
    {
        #region Members

        FileSpecification mFileSpecification;
        PdfCosString name;
        PdfPortfolioItemAttributes pdfPortfolioItemAttributes;
        PdfPortfolioFolder mParent;

        #endregion //Members

        #region Constructors

        /// <summary>
        /// Initializes an instance of the PdfPortfolioItem class.
        /// </summary>
        public PdfPortfolioItem()
        {
            PdfCosEmbeddedFileStream embeddedFileStream = new PdfCosEmbeddedFileStream();
            EmbeddedFile embeddedFile = new EmbeddedFile();
            embeddedFile.EmbeddedFileStreamObject = embeddedFileStream;
            mFileSpecification = new FileSpecification();
            mFileSpecification.EmbeddedFile = embeddedFile;

            name = new PdfCosString();

            DateTime time = DateTime.Now;
            CreationDate = time;
            ModifyDate = time;
        }
 
        internal PdfPortfolioItem(PdfCosDictionary dictionary)
        {
            name = new PdfCosString();
            mFileSpecification = new FileSpecification(dictionary);
            PdfCosDictionary ciDictionay = dictionary[PdfNames.CI] as PdfCosDictionary;
            if (ciDictionay != null)
            {
                pdfPortfolioItemAttributes = new PdfPortfolioItemAttributes(ciDictionay);
            }
            DateTime time = DateTime.Now;
            CreationDate = time;
            ModifyDate = time;
        }

        internal PdfPortfolioItem(byte[] data)
            : this()
        {
            Payload = data;
        }

        #endregion //Constructors

        #region Properties

        internal FileSpecification InnerFileSpecification
        {
            get { return mFileSpecification; }
            set { mFileSpecification = value; }
        }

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
                byte[] payload = null;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFile != null)
                    {
                        if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject != null)
                        {
                            payload = mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.InnerData;
                        }
                    }
                }
                return payload;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Data");
                }

                if (mFileSpecification == null)
                {
                    mFileSpecification = new FileSpecification();
                }

                if (mFileSpecification.EmbeddedFile == null)
                {
                    mFileSpecification.EmbeddedFile = new EmbeddedFile();
                }

                if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject == null)
                {
                    mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject = new PdfCosEmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.InnerData = value;

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.CreationDate = DateTime.Now;
                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.ModificationDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets the file name of the item.
        /// </summary>
        public string FileName
        {
            get
            {
                return mFileSpecification.InnerFileName;
            }
            set
            {
                if (value != this.FileName)
                {
                    mFileSpecification.InnerFileName = value;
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
                    if (mFileSpecification.EmbeddedFile != null)
                    {
                        if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject != null)
                        {
                            mimeType = mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.InternetMediaType;
                        }
                    }
                }

                return mimeType;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new FileSpecification();
                }

                if (mFileSpecification.EmbeddedFile == null)
                {
                    mFileSpecification.EmbeddedFile = new EmbeddedFile();
                }

                if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject == null)
                {
                    mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject = new PdfCosEmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.InternetMediaType = value;

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.ModificationDate = DateTime.Now;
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
                DateTime result = DateTime.MinValue;

                if (mFileSpecification != null)
                {
                    if (mFileSpecification.EmbeddedFile != null)
                    {
                        if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject != null)
                        {
                            result = mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.CreationDate;
                        }
                    }
                }
                return result;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new FileSpecification();
                }

                if (mFileSpecification.EmbeddedFile == null)
                {
                    mFileSpecification.EmbeddedFile = new EmbeddedFile();
                }

                if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject == null)
                {
                    mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject = new PdfCosEmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.CreationDate = value;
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
                    if (mFileSpecification.EmbeddedFile != null)
                    {
                        if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject != null)
                        {
                            result = mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.ModificationDate;
                        }
                    }
                }
                return result;
            }
            set
            {
                if (mFileSpecification == null)
                {
                    mFileSpecification = new FileSpecification();
                }

                if (mFileSpecification.EmbeddedFile == null)
                {
                    mFileSpecification.EmbeddedFile = new EmbeddedFile();
                }

                if (mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject == null)
                {
                    mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject = new PdfCosEmbeddedFileStream();
                }

                mFileSpecification.EmbeddedFile.EmbeddedFileStreamObject.ModificationDate = value;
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
                if (!Equals(pdfPortfolioItemAttributes, value))
                {
                    pdfPortfolioItemAttributes = value;

                    if (pdfPortfolioItemAttributes != null)
                    {
                        mFileSpecification.Dictionary[PdfNames.CI] = pdfPortfolioItemAttributes.Dictionary;
                    }
                    else
                    {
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
