namespace Mivoza.Pdf.Portfolios
{
  using System;
  using Mivoza.Pdf.Core;
  using Mivoza.Pdf.Core.Cos;

  /// <summary>
  /// Represents a PDF portfolio attribute definition.
  /// </summary>
  public class PdfPortfolioAttributeDefinition
  {
    private static string[] subtypeNames = { "/S", "/D", "/N", "/F", "/Desc", "/ModDate", "/CreationDate", "/Size" };
    private PdfCosDictionary dataStore = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioAttributeDefinition"/> class.
    /// </summary>
    public PdfPortfolioAttributeDefinition()
    {
      dataStore = new PdfCosDictionary();
      dataStore[PdfNames.Type] = PdfNames.CollectionField;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioAttributeDefinition"/> class.
    /// </summary>
    /// <param name="dataStore">The properties of the definition data.</param>
    internal PdfPortfolioAttributeDefinition(PdfCosDictionary dataStore)
    {
      this.dataStore = dataStore;
    }

    /// <summary>
    /// Gets the data store.
    /// </summary>
    /// <value>The data store.</value>
    internal PdfCosDictionary DataStore
    {
      get
      {
        return dataStore;
      }
    }

    /// <summary>
    /// Gets or sets the type of the portfolio attribute definition.
    /// </summary>
    /// <value>The type of the field.</value>
    public PdfPortfolioAttributeDefinitionType Type
    {
      get
      {
        PdfPortfolioAttributeDefinitionType type = PdfPortfolioAttributeDefinitionType.NoType;

        string value = dataStore.GetKeyValueAsString("/Subtype", null);
        if (value != null)
        {
          type = (PdfPortfolioAttributeDefinitionType)Array.IndexOf(subtypeNames, value);
        }

        return type;
      }

      set
      {
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException("Type", "Field type cannot be NoType or Unknown.");
        }

        string name = subtypeNames[(int)value];
        dataStore[PdfNames.Subtype] = PdfNames.GetMatchingName(name);
      }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get
      {
        return dataStore.GetKeyValueAsString("/N", null);
      }

      set
      {
        if ((value == null) || (value.Length == 0))
        {
          throw new ArgumentNullException("Name", "Name cannot be null or empty.");
        }

        dataStore[PdfNames.N] = new PdfCosString(value);
      }
    }

    /// <summary>
    /// Gets or sets the order.
    /// </summary>
    /// <value>The order.</value>
    public int Order
    {
      get
      {
        return dataStore.GetKeyValueAsInt("/O", 0);
      }

      set
      {
        dataStore[PdfNames.O] = new PdfCosNumber(value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [visible].
    /// </summary>
    /// <value><c>true</c> if [visible]; otherwise, <c>false</c>.</value>
    public bool Visible
    {
      get
      {
        return dataStore.GetKeyValueAsBool("/V", true);
      }

      set
      {
        dataStore[PdfNames.V] = new PdfCosBoolean(value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [editable].
    /// </summary>
    /// <value><c>true</c> if [editable]; otherwise, <c>false</c>.</value>
    public bool Editable
    {
      get
      {
        return dataStore.GetKeyValueAsBool("/E", true);
      }

      set
      {
        dataStore[PdfNames.E] = new PdfCosBoolean(value);
      }
    }
  }
}
