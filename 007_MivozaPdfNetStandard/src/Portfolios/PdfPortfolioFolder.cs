namespace Mivoza.Pdf.Portfolios
{
  using System;
  using Mivoza.Pdf.Core;
  using Mivoza.Pdf.Core.Cos;
  using Mivoza.Pdf.Graphics;
  using Mivoza.Pdf.NetStandard;

  /// <summary>
  /// Represents a PDF portfolio folder.
  /// </summary>
  public class PdfPortfolioFolder
  {
    private PdfCosDictionary dataStore;
    private PdfPortfolioFolder parent = null;
    private PdfPortfolioFolderCollection folders;
    private PdfPortfolioItemAttributes portfolioAttributes = null;
    private PdfImage thumbnail;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioFolder"/> class.
    /// </summary>
    public PdfPortfolioFolder()
      : this(new PdfCosDictionaryContainer())
    {
      dataStore[PdfNames.Type] = PdfNames.Folder;
      this.CreationDate = DateTime.Now;
      this.ModifyDate = DateTime.Now;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioFolder"/> class.
    /// </summary>
    /// <param name="name">The  name of the folder.</param>
    public PdfPortfolioFolder(string name)
      : this()
    {
      Name = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioFolder"/> class.
    /// </summary>
    /// <param name="dataStore">The folder data store.</param>
    internal PdfPortfolioFolder(PdfCosDictionary dataStore)
    {
      this.dataStore = dataStore;
      folders = new PdfPortfolioFolderCollection(this);
    }

    /// <summary>
    /// Gets or sets the data store.
    /// </summary>
    /// <value>
    /// The data store.
    /// </value>
    internal PdfCosDictionary Dictionary
    {
      get
      {
        return dataStore;
      }

      set
      {
        dataStore = value;
      }
    }

    /// <summary>
    /// Gets or sets the unique folder id.
    /// </summary>
    /// <value>The unique folder ID.</value>
    internal int Id
    {
      get
      {
        return dataStore.GetKeyValueAsInt("/ID", -1);
      }

      set
      {
        dataStore[PdfNames.ID] = new PdfCosNumber(value);
      }
    }

    /// <summary>
    /// Gets or sets the display name of the folder.
    /// </summary>
    /// <value>The name of the folder.</value>
    public string Name
    {
      get
      {
        return dataStore.GetKeyValueAsString("/Name", string.Empty);
      }

      set
      {
        if (string.IsNullOrEmpty(value))
        {
          throw new ArgumentNullException("Name");
        }

        dataStore[PdfNames.Name] = new PdfCosString(value);
      }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
      get
      {
        return dataStore.GetKeyValueAsString("/Desc", string.Empty);
      }

      set
      {
        if (value != null)
        {
          dataStore[PdfNames.Desc] = new PdfCosString(value);
        }
        else
        {
          dataStore[PdfNames.Desc] = null;
        }
      }
    }

    /// <summary>
    /// Gets or sets the create date.
    /// </summary>
    /// <value>The create date.</value>
    public DateTime CreationDate
    {
      get
      {
        DateTime t = DateTime.MinValue;
        string time = dataStore.GetKeyValueAsString("/CreationDate", string.Empty);
        if (time != string.Empty)
        {
          t = ProjectTable.ParsePdfDate(time);
        }

        return t;
      }

      set
      {
        dataStore[PdfNames.CreationDate] = new PdfCosString(ProjectTable.FormatPdfDate(value));
      }
    }

    /// <summary>
    /// Gets or sets the modify date.
    /// </summary>
    /// <value>The modify date.</value>
    public DateTime ModifyDate
    {
      get
      {
        DateTime t = DateTime.MinValue;
        string time = dataStore.GetKeyValueAsString("/ModDate", string.Empty);
        if (time != string.Empty)
        {
          t = ProjectTable.ParsePdfDate(time);
        }

        return t;
      }

      set
      {
        dataStore[PdfNames.ModDate] = new PdfCosString(ProjectTable.FormatPdfDate(value));
      }
    }

    /// <summary>
    /// Gets the parent folder.
    /// </summary>
    /// <value>The parent folder.</value>
    public PdfPortfolioFolder Parent
    {
      get
      {
        return parent;
      }

      internal set
      {
        if (parent != value)
        {
          parent = value;
          if (parent != null)
          {
            dataStore[PdfNames.Parent] = parent.Dictionary;
          }
          else
          {
            dataStore[PdfNames.Parent] = null;
          }
        }
      }
    }

    /// <summary>
    /// Gets the subfolders.
    /// </summary>
    /// <value>The sub folders.</value>
    public PdfPortfolioFolderCollection Folders
    {
      get
      {
        return folders;
      }
    }

    /// <summary>
    /// Gets or sets the custom portfolio attributes.
    /// </summary>
    /// <value>The custom portfolio attributes.</value>
    public PdfPortfolioItemAttributes PortfolioAttributes
    {
      get
      {
        return portfolioAttributes;
      }

      set
      {
        if (portfolioAttributes != value)
        {
          portfolioAttributes = value;
          if (portfolioAttributes != null)
          {
            dataStore[PdfNames.CI] = portfolioAttributes.Dictionary;
          }
          else
          {
            dataStore[PdfNames.CI] = null;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the folder thumbnail.
    /// </summary>
    /// <value>The folder thumbnail.</value>
    public PdfImage Thumbnail
    {
      get
      {
        return thumbnail;
      }

      set
      {
        if (thumbnail != value)
        {
          thumbnail = value;
          if (thumbnail != null)
          {
            dataStore[PdfNames.Thumb] = thumbnail.ImageStream;
          }
          else
          {
            dataStore[PdfNames.Thumb] = null;
          }
        }
      }
    }

    /// <summary>
    /// Gets the highest folder ID in this folder and its subfolders.
    /// </summary>
    /// <returns>
    ///   <c>int</c> value.
    /// </returns>
    internal int GetMaxId()
    {
      int maxID = -1;
      if (maxID < Id)
      {
        maxID = Id;
      }

      for (int i = 0; i < folders.Count; i++)
      {
        int fID = folders[i].GetMaxId();
        if (maxID < fID)
        {
          maxID = fID;
        }
      }

      return maxID;
    }

    /// <summary>
    /// Assigns sequential IDs to this folder and its subfolders.
    /// </summary>
    /// <param name="nextId">The next folder ID.</param>
    internal void AssignIds(ref int nextId)
    {
      Id = nextId;
      nextId++;

      for (int i = 0; i < folders.Count; i++)
      {
        folders[i].AssignIds(ref nextId);
      }
    }

    /// <summary>
    /// Finds the folder with the specified ID.
    /// </summary>
    /// <param name="folderId">The folder ID.</param>
    /// <returns>
    /// <see cref="PdfPortfolioFolder" /> object.
    /// </returns>
    internal PdfPortfolioFolder FindFolder(int folderId)
    {
      PdfPortfolioFolder folder = null;
      if (Id == folderId)
      {
        folder = this;
      }
      else
      {
        for (int i = 0; i < folders.Count; i++)
        {
          folder = folders[i].FindFolder(folderId);
          if (folder != null)
          {
            break;
          }
        }
      }

      return folder;
    }
  }
}
