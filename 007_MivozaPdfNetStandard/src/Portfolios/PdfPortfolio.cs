/*
 * Opens or creates a PDF portfolio, a document whose catalog holds a /Collection dictionary, and
 * exposes its embedded files as items grouped into folders. Each constructor builds a PdfFile and
 * passes it to InitDocument. InitDocument stamps a new ID and the version extension, forces
 * attachment page mode, ensures a page tree, and then runs LoadCollection. LoadCollection wraps or
 * creates the collection dictionary and restores the startup document and each item's folder from
 * the stored file names. Save first calls UpdateFileAttachments, which renumbers the folders,
 * rewrites every embedded-file name with a "<folderId>" prefix, sorts the items and stores the
 * names array back in the catalog.
 */
namespace Mivoza.Pdf.Portfolios
{
  using System;
  using System.IO;
  using Mivoza.Pdf.Core;
  using Mivoza.Pdf.Core.Cos;
  using Mivoza.Pdf.Core.Security;
  using Mivoza.Pdf.NetStandard;

  /// <summary>
  /// Represents a PDF portfolio.
  /// </summary>
  public class PdfPortfolio : PdfDocument
  {
    /// <summary>
    /// Wraps the catalog's /Collection dictionary. It is set only in LoadCollection, so the
    /// properties that forward to it depend on InitDocument having run, which both constructors
    /// ensure.
    /// </summary>
    private PortfolioCollectionDictionary collContainer;
    private PdfVersionExtension extension;
    /// <summary>
    /// Items read from the catalog. NamesArray holds name/file-specification pairs, so item k sits
    /// at entries 2k and 2k+1, which is why the loops below step by 2 and index with i / 2.
    /// </summary>
    private PdfPortfolioItemCollection sortedList;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolio"/> class.
    /// </summary>
    public PdfPortfolio()
    {
      // InitDocument must follow, because it creates the ID, the page tree and both collection
      // fields that the other members use.
      pdfFile = new PdfFile();
      InitDocument(pdfFile);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolio"/> class.
    /// </summary>
    /// <param name="stream">The source stream.</param>
    public PdfPortfolio(Stream stream)
      : this(stream, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolio"/> class.
    /// </summary>
    /// <param name="stream">The source stream.</param>
    /// <param name="password">The password.</param>
    public PdfPortfolio(Stream stream, string password)
    {
      pdfFile = new PdfFile(stream, password, (PdfDocumentFeatures)null);
      InitDocument(pdfFile);
    }

    /// <summary>
    /// Gets or sets the PDF version.
    /// </summary>
    /// <value>The PDF version.</value>
    public new PdfVersion PdfVersion
    {
      get
      {
        // Only the catalog's /Version entry is read. A missing entry or any value outside 1.0 to
        // 1.7 yields Unknown; for example, /1.6 gives Version16.
        PdfVersion result = PdfVersion.Unknown;

        string output = pdfFile.Catalog.GetKeyValueAsString("/Version", string.Empty);
        switch (output)
        {
          case "/1.0":
            result = PdfVersion.Version10;
            break;
          case "/1.1":
            result = PdfVersion.Version11;
            break;
          case "/1.2":
            result = PdfVersion.Version12;
            break;
          case "/1.3":
            result = PdfVersion.Version13;
            break;
          case "/1.4":
            result = PdfVersion.Version14;
            break;
          case "/1.5":
            result = PdfVersion.Version15;
            break;
          case "/1.6":
            result = PdfVersion.Version16;
            break;
          case "/1.7":
            result = PdfVersion.Version17;
            break;
        }

        return result;
      }

      set
      {
        if (value == PdfVersion.Unknown)
        {
          throw new System.ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
        }

        // Falls back to "/1.4" for any enum value that has no case below.
        string output = "/1.4";
        switch (value)
        {
          case PdfVersion.Version10:
            output = "/1.0";
            break;
          case PdfVersion.Version11:
            output = "/1.1";
            break;
          case PdfVersion.Version12:
            output = "/1.2";
            break;
          case PdfVersion.Version13:
            output = "/1.3";
            break;
          case PdfVersion.Version14:
            output = "/1.4";
            break;
          case PdfVersion.Version15:
            output = "/1.5";
            break;
          case PdfVersion.Version16:
            output = "/1.6";
            break;
          case PdfVersion.Version17:
            output = "/1.7";
            break;
        }

        pdfFile.Catalog[PdfNames.Version] = new PdfCosName(output);
      }
    }

    /// <summary>
    /// Gets or sets the version extension.
    /// </summary>
    /// <value>The version extension.</value>
    public PdfVersionExtension VersionExtension
    {
      get
      {
        return extension;
      }

      set
      {
        // Assigning the same instance again does nothing, so the catalog is not rewritten.
        if (extension != value)
        {
          extension = value;
          if (extension != null)
          {
            // Extensions dictionary
            PdfCosDictionary extensionsDictionary = pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
            if (extensionsDictionary == null)
            {
              extensionsDictionary = new PdfCosDictionary();
              pdfFile.Catalog[PdfNames.Extensions] = extensionsDictionary;
            }

            // ADBE Dictionary
            PdfCosDictionary extensionDictionary = extensionsDictionary[PdfNames.ADBE] as PdfCosDictionary;
            if (extensionDictionary == null)
            {
              // With no ADBE entry yet, the extension's own dictionary becomes that entry.
              // Otherwise only ExtensionLevel and BaseVersion are copied into the existing one,
              // and its other keys are kept.
              extensionsDictionary[PdfNames.ADBE] = extension.CosDictionary;
            }
            else
            {
              extensionDictionary[PdfNames.ExtensionLevel] = extension.CosDictionary[PdfNames.ExtensionLevel];
              extensionDictionary[PdfNames.BaseVersion] = extension.CosDictionary[PdfNames.BaseVersion];
            }
          }
          else
          {
            // Extensions dictionary
            PdfCosDictionary extensionsDictionary = pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
            if (extensionsDictionary != null)
            {
              // ADBE Dictionary
              PdfCosDictionary extensionDictionary = extensionsDictionary[PdfNames.ADBE] as PdfCosDictionary;
              if (extensionDictionary != null)
              {
                // Clearing removes just these two keys. The ADBE and Extensions dictionaries stay
                // in the catalog.
                extensionDictionary[PdfNames.ExtensionLevel] = null;
                extensionDictionary[PdfNames.BaseVersion] = null;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the portfolio items.
    /// </summary>
    /// <value>The portfolio items.</value>
    public PdfPortfolioItemCollection Items
    {
      get
      {
        return sortedList;
      }
    }

    /// <summary>
    /// Gets or sets the portfolio display mode.
    /// </summary>
    /// <value>The portfolio display mode.</value>
    public PdfPortfolioDisplayMode DisplayMode
    {
      get
      {
        return collContainer.DisplayMode;
      }

      set
      {
        collContainer.DisplayMode = value;
      }
    }

    /// <summary>
    /// Gets or sets the portfolio startup document.
    /// </summary>
    /// <value>The portfolio startup document.</value>
    public PdfPortfolioItem StartupDocument
    {
      get
      {
        return collContainer.StartupDocument;
      }

      set
      {
        collContainer.StartupDocument = value;
      }
    }

    /// <summary>
    /// Gets or sets the portfolio sort information.
    /// </summary>
    /// <value>The portfolio sort information.</value>
    public PdfPortfolioSortInformation SortInformation
    {
      get
      {
        return collContainer.SortInformation;
      }

      set
      {
        collContainer.SortInformation = value;
      }
    }

    /// <summary>
    /// Gets or sets the portfolio attribute definitions.
    /// </summary>
    /// <value>The portfolio attribute definitions.</value>
    public PdfPortfolioAttributeDefinitions AttributeDefinitions
    {
      get
      {
        return collContainer.AttributeDefinitions;
      }

      set
      {
        collContainer.AttributeDefinitions = value;
      }
    }

    /// <summary>
    /// Gets the portfolio folders.
    /// </summary>
    /// <value>The folders.</value>
    public PdfPortfolioFolderCollection Folders
    {
      get
      {
        return collContainer.RootFolder.Folders;
      }
    }

    /// <summary>
    /// Updates the file attachments.
    /// </summary>
    protected override void UpdateFileAttachments()
    {
      // Folder IDs are renumbered depth-first from 0 before any names are built. For a root with
      // children A (holding A1) and B, the IDs are root 0, A 1, A1 2, B 3.
      if (collContainer.RootFolder != null)
      {
        int nextFolderId = 0;
        collContainer.RootFolder.AssignIds(ref nextFolderId);
      }

      if (sortedList != null)
      {
        // With no items the names tree is left untouched, even if the catalog already has one.
        if (sortedList.Count > 0)
        {
          PdfCosDictionary namesDictionary = pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;
          if (namesDictionary == null)
          {
            namesDictionary = new PdfCosDictionary();
            pdfFile.Catalog[PdfNames.Names] = namesDictionary;
          }

          PdfCosDictionary embeddedFilesNode = namesDictionary[PdfNames.EmbeddedFiles] as PdfCosDictionary;
          if (embeddedFilesNode == null)
          {
            embeddedFilesNode = new PdfCosDictionaryContainer();
            namesDictionary[PdfNames.EmbeddedFiles] = embeddedFilesNode;
          }

          // init key list array
          for (int i = 0; i < sortedList.NamesArray.Length; i += 2)
          {
            // Items without a folder keep their bare name. An item "report.pdf" in folder 2
            // becomes "<2>report.pdf", the form LoadCollection parses when the file is reopened.
            string filePath = string.Empty;
            if (sortedList[i / 2].Folder != null)
            {
              filePath = "<" + sortedList[i / 2].Folder.Id + ">";
            }

            PdfCosString fileName = new PdfCosString(filePath + sortedList[i / 2].FileName);
            // The item and the names array get the same string object, so both report the new
            // name.
            sortedList[i / 2].InnerName = fileName;
            sortedList.NamesArray[i] = fileName;

            if (collContainer != null)
            {
              if (collContainer.StartupDocument != null)
              {
                // The startup item is found by matching its file-specification dictionary against
                // the paired entry. /D is then set to the rewritten name, so it still points at
                // that file after renaming.
                if (sortedList.NamesArray[i + 1] == collContainer.StartupDocument.InnerFileSpecification.Dictionary)
                {
                  collContainer.DataStore[PdfNames.D] = fileName;
                }
              }
            }
          }

          // re-order by filename
          sortedList.Sort();

          // update filename array
          embeddedFilesNode[PdfNames.Names] = sortedList.NamesArray;
        }
      }
    }

    /// <summary>
    /// Save PDF document to stream.
    /// </summary>
    /// <param name="stream">Stream for saving.</param>
    /// <param name="securityHandler">Security handler.</param>
    /// <param name="enableObjectCompression">if set to <c>true</c> enables compression for PDF objects.</param>
    public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
    {
      // Refreshes folder IDs, names and /D before writing, so the saved file reflects the current
      // items and folders.
      UpdateFileAttachments();
      pdfFile.WriteFile(stream, id, securityHandler, enableObjectCompression);
    }

    /// <summary>
    /// Inits the pdf document.
    /// </summary>
    /// <param name="file">File.</param>
    protected override void InitDocument(PdfFile file)
    {
      base.InitDocument(file);
      // A new 16-byte ID is filled from Random on every initialization, including for opened
      // files, and is handed to WriteFile when saving.
      Random rnd = new Random();
      id = new byte[16];
      for (int i = 0; i < id.Length; i++)
      {
        id[i] = (byte)rnd.Next(256);
      }

      // This assignment goes through the VersionExtension setter, so every portfolio gets ADBE
      // extension level 3 on base version 1.7 in its catalog.
      VersionExtension = new PdfVersionExtension { Level = 3, PdfVersion = PdfVersion.Version17 };

      // Setting PageMode to UseAttachments makes viewers open the attachments panel, and the
      // /Perms entry is removed from the catalog.
      file.Catalog[PdfNames.PageMode] = PdfNames.UseAttachments;
      file.Catalog[PdfNames.Perms] = null;

      // The page tree is ensured before the collection is loaded.
      EnsurePageTree();

      // Collection Dictionary
      LoadCollection();

      pdfFile.ObjectStore = null;
    }

    /// <summary>
    /// Ensures the document has a page tree with at least one page.
    /// </summary>
    private void EnsurePageTree()
    {
      // Pages Dictionary
      PdfCosDictionary pages = pdfFile.Catalog[PdfNames.Pages] as PdfCosDictionary;
      // A catalog without a Pages dictionary gets a new one of type Pages.
      if (pages == null)
      {
        pages = new PdfCosDictionaryContainer();
        pages[PdfNames.Type] = PdfNames.Pages;
        pdfFile.Catalog[PdfNames.Pages] = pages;
      }

      // A missing or zero /Count triggers a single blank 612 by 792 point page (8.5 by 11 inches),
      // and /Kids is replaced with an array holding just that page.
      if (pages.GetKeyValueAsInt("/Count", 0) == 0)
      {
        // add new Page Tree Node
        pages[PdfNames.Count] = new PdfCosNumber(1);
        PdfCosArray ar = new PdfCosArray();
        pages[PdfNames.Kids] = ar;
        PdfCosDictionaryContainer p = new PdfCosDictionaryContainer();
        p[PdfNames.Type] = PdfNames.Page;
        p[PdfNames.MediaBox] = new PdfCosArray(new double[] { 0, 0, 612, 792 });
        p[PdfNames.Resources] = new PdfCosDictionary();
        p[PdfNames.Parent] = pages;
        ar.Add(p);
      }
    }

    /// <summary>
    /// Loads or creates the collection dictionary.
    /// </summary>
    private void LoadCollection()
    {
      // Items are built from the catalog first, because resolving the startup document and folders
      // below indexes into them.
      sortedList = new PdfPortfolioItemCollection(pdfFile.Catalog);
      PdfCosDictionary collectionDictionary = pdfFile.Catalog[PdfNames.Collection] as PdfCosDictionary;
      if (collectionDictionary != null)
      {
        collContainer = new PortfolioCollectionDictionary(collectionDictionary);

        // redefine cur doc
        string curDoc = collContainer.DataStore.GetKeyValueAsString("/D", string.Empty);
        // The stored /D name is matched against every item name. The loop does not stop at a
        // match, so with duplicate names the last matching item becomes the startup document.
        if (curDoc != string.Empty)
        {
          for (int i = 0; i < sortedList.NamesArray.Length; i += 2)
          {
            PdfCosString fileName = sortedList.NamesArray[i] as PdfCosString;
            if (fileName != null)
            {
              if (fileName.Value == curDoc)
              {
                collContainer.StartupDocument = sortedList[i / 2];
              }
            }
          }
        }

        // folders
        if (collContainer.RootFolder != null)
        {
          for (int i = 0; i < sortedList.NamesArray.Length; i += 2)
          {
            PdfCosString fileName = sortedList.NamesArray[i] as PdfCosString;
            if (fileName != null)
            {
              string f = fileName.Value;
              // The folder ID is read from the first '<' and the first '>' in the name. For
              // "<3>a.pdf", b = 0 and e = 2, giving "3".
              int b = f.IndexOf('<');
              int e = f.IndexOf('>');
              if ((b != -1) && (e != -1))
              {
                // Skips empty brackets such as "<>a.pdf", and also names where '>' comes before
                // '<'.
                if (b < (e - 1))
                {
                  string folderID = f.Substring(b + 1, e - b - 1);

                  int intFolderID = -1;
                  // Text that does not parse as an integer leaves the item's folder unchanged.
                  if (int.TryParse(folderID, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intFolderID))
                  {
                    // FindFolder returns null when no folder has that ID, so the item's folder is
                    // then cleared.
                    sortedList[i / 2].Folder = collContainer.RootFolder.FindFolder(intFolderID);
                  }
                }
              }
            }
          }
        }
      }
      else
      {
        // A document with no collection gets a new one in Details display mode, attached to the
        // catalog so that it is saved.
        collContainer = new PortfolioCollectionDictionary();
        collContainer.DisplayMode = PdfPortfolioDisplayMode.Details;
        pdfFile.Catalog[PdfNames.Collection] = collContainer.DataStore;
      }
    }
  }
}
