/*
 * Wraps a portfolio Collection dictionary and exposes its view mode, sort, schema and folder
 * entries as typed objects. Each setter that has a backing key writes the wrapped object's
 * dictionary, or null, under that key, and it ignores assignments of an equal value. The
 * parameterless constructor builds a new dictionary typed as Collection. The other constructor
 * wraps an existing dictionary and creates wrappers only for the entries it finds. Both
 * constructors ensure a root folder exists, creating one and writing it under Folders when none is
 * present.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Portfolios
{
    internal class PortfolioCollectionDictionary
    {
        /// <summary>
        /// The Collection dictionary itself; the setters write into it and DataStore returns it.
        /// </summary>
        PdfCosDictionary mDictionary;
        /// <summary>
        /// The startup document is held only in this field; nothing shown here writes it to the
        /// dictionary.
        /// </summary>
        PdfPortfolioItem mInitialDocument;
        PdfPortfolioSortInformation mSortInformation;
        PdfPortfolioAttributeDefinitions mAttributeDefinitions;
        PdfPortfolioFolder mFolder;

        internal PortfolioCollectionDictionary()
        {
            mDictionary = new PdfCosDictionary();

            mDictionary[PdfNames.Type] = PdfNames.Collection;
            // Assigned through RootFolder so the new folder's dictionary is also stored under
            // Folders.
            RootFolder = new PdfPortfolioFolder();
        }

        internal PortfolioCollectionDictionary(PdfCosDictionary grandparent)
        {
            mDictionary = grandparent;

            PdfCosDictionary sortInformationDictionary = grandparent[PdfNames.Sort] as PdfCosDictionary;
            if (sortInformationDictionary != null)
            {
                mSortInformation = new PdfPortfolioSortInformation(sortInformationDictionary);
            }

            PdfCosDictionary schemaDictionary = grandparent[PdfNames.Schema] as PdfCosDictionary;
            if (schemaDictionary != null)
            {
                mAttributeDefinitions = new PdfPortfolioAttributeDefinitions(schemaDictionary);
            }

            PdfCosDictionary folderDictionary = grandparent[PdfNames.Folders] as PdfCosDictionary;
            if (folderDictionary != null)
            {
                // An existing Folders dictionary is wrapped directly and the constructor returns
                // early, so the fresh root folder below does not replace it.
                mFolder = new PdfPortfolioFolder(folderDictionary);
                return;
            }

            // With no Folders entry, a new empty root folder is created and written into the
            // wrapped dictionary, which changes that dictionary.
            RootFolder = new PdfPortfolioFolder();
        }

        internal PdfCosDictionary DataStore
        {
            get { return mDictionary; }
        }

        internal PdfPortfolioDisplayMode DisplayMode
        {
            get
            {
                PdfPortfolioDisplayMode result = PdfPortfolioDisplayMode.Details;

                // A missing View entry reads as /D, and any value other than /D, /T or /H also
                // falls back to Details.
                switch (mDictionary.GetKeyValueAsString("/View", "/D"))
                {
                    case "/D":
                        result = PdfPortfolioDisplayMode.Details;
                        break;

                    case "/T":
                        result = PdfPortfolioDisplayMode.Tile;
                        break;

                    case "/H":
                        result = PdfPortfolioDisplayMode.Hidden;
                        break;
                }

                return result;
            }
            set
            {
                // The name is the first letter of the enum member's name, for example Tile gives
                // /T, which matches the values the getter reads back.
                string name = "/" + value.ToString().Substring(0, 1);
                mDictionary[PdfNames.View] = PdfNames.GetMatchingName(name);
            }
        }

        internal PdfPortfolioItem StartupDocument
        {
            get { return mInitialDocument; }
            set { mInitialDocument = value; }
        }

        internal PdfPortfolioSortInformation SortInformation
        {
            get
            {
                return mSortInformation;
            }
            set
            {
                // Assigning the same wrapper again skips the write; assigning null stores null
                // under Sort to drop the sort information.
                if (!Equals(mSortInformation, value))
                {
                    mSortInformation = value;

                    if (mSortInformation != null)
                    {
                        mDictionary[PdfNames.Sort] = mSortInformation.Dictionary;
                    }
                    else
                    {
                        mDictionary[PdfNames.Sort] = null;
                    }
                }
            }
        }

        internal PdfPortfolioAttributeDefinitions AttributeDefinitions
        {
            get
            {
                return mAttributeDefinitions;
            }
            set
            {
                // Follows the same pattern as SortInformation, using the attribute definitions'
                // DataStore under the Schema key.
                if (!Equals(mAttributeDefinitions, value))
                {
                    mAttributeDefinitions = value;

                    if (mAttributeDefinitions != null)
                    {
                        mDictionary[PdfNames.Schema] = mAttributeDefinitions.DataStore;
                    }
                    else
                    {
                        mDictionary[PdfNames.Schema] = null;
                    }
                }
            }
        }

        internal PdfPortfolioFolder RootFolder
        {
            get { return mFolder; }
            set
            {
                // Follows the same pattern for the root folder; null is written under Folders when
                // the folder is removed.
                if (!Equals(mFolder, value))
                {
                    mFolder = value;

                    if (mFolder != null)
                    {
                        mDictionary[PdfNames.Folders] = mFolder.Dictionary;
                    }
                    else
                    {
                        mDictionary[PdfNames.Folders] = null;
                    }
                }
            }
        }
    }
}
