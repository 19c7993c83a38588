/*
 * Wraps a PDF file specification dictionary and exposes its file name, description and
 * embedded-files entry as properties whose setters write straight into the underlying COS
 * dictionary. A context is built either around a fresh dictionary tagged as a file specification
 * or around an existing one. In the second case an EmbeddedFilesDictionary wrapper is created only
 * when the /EF entry is already a dictionary.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ComponentContext
    {
        /// <summary>
        /// Every property reads and writes this dictionary directly, so changes show through any
        /// other reference to the same dictionary.
        /// </summary>
        PdfCosDictionary dictionary;
        /// <summary>
        /// Stays null unless /EF held a dictionary at construction or a value was assigned through
        /// EmbeddedFiles.
        /// </summary>
        EmbeddedFilesDictionary embeddedFiles;

        internal ComponentContext() : this(new PdfCosDictionaryContainer())
        {
            // The chained constructor has already stored the new container in the field, so the
            // type entry lands in that dictionary.
            dictionary[PdfNames.Type] = PdfNames.Filespec;
        }

        internal ComponentContext(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;

            PdfCosDictionary store = dictionary[PdfNames.EF] as PdfCosDictionary;

            if (store != null)
            {
                embeddedFiles = new EmbeddedFilesDictionary(store);
            }
        }

        internal PdfCosDictionary Dictionary
        {
            get
            {
                return dictionary;
            }
        }

        internal string FileName
        {
            get
            {
                // The Unicode /UF entry takes precedence, and /F is read only when /UF is absent;
                // with neither present the result is an empty string.
                string fileName = dictionary.GetKeyValueAsString("/UF", null);

                if (fileName == null)
                {
                    fileName = dictionary.GetKeyValueAsString("/F", string.Empty);
                }

                return fileName;
            }
            set
            {
                // Both keys get the same string so readers of either entry see one name; a null or
                // empty name is refused.
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("FileName");

                dictionary[PdfNames.F] = new PdfCosString(value);
                dictionary[PdfNames.UF] = new PdfCosString(value);
            }
        }

        internal string Description
        {
            get
            {
                return dictionary.GetKeyValueAsString("/Desc", string.Empty);
            }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.Desc] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.Desc] = null;
                }
            }
        }        
        

        internal EmbeddedFilesDictionary EmbeddedFiles
        {
            get
            {
                return embeddedFiles;
            }
            set
            {
                embeddedFiles = value;

                if (embeddedFiles != null)
                {
                    // Keeps the cached wrapper and the /EF entry pointing at the same dictionary.
                    dictionary[PdfNames.EF] = embeddedFiles.CosDictionary;
                }
                else
                {
                    dictionary[PdfNames.EF] = null;
                }
            }
        }
    }
}
