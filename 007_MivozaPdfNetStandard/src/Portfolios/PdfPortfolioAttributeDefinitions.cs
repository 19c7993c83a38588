namespace Mivoza.Pdf.Portfolios
{
  using System;
  using System.Collections.Generic;
  using Mivoza.Pdf.Core;
  using Mivoza.Pdf.Core.Cos;
  using Mivoza.Pdf.NetStandard;

  /// <summary>
  /// Represents a collection of portfolio attribute definitions.
  /// </summary>
  public class PdfPortfolioAttributeDefinitions
  {
    private PdfCosDictionary dataStore;
    private Dictionary<string, PdfPortfolioAttributeDefinition> definitions;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioAttributeDefinitions"/> class.
    /// </summary>
    public PdfPortfolioAttributeDefinitions()
    {
      dataStore = new PdfCosDictionary();
      dataStore[PdfNames.Type] = PdfNames.CollectionSchema;
      definitions = new Dictionary<string, PdfPortfolioAttributeDefinition>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfPortfolioAttributeDefinitions"/> class.
    /// </summary>
    /// <param name="dataStore">The properties of the definitions.</param>
    internal PdfPortfolioAttributeDefinitions(PdfCosDictionary dataStore)
    {
      this.dataStore = dataStore;
      definitions = new Dictionary<string, PdfPortfolioAttributeDefinition>();
      foreach (string item in dataStore.Keys)
      {
        PdfCosDictionary newDataStore = dataStore[item] as PdfCosDictionary;
        if (newDataStore != null)
        {
          PdfPortfolioAttributeDefinition newDefinition = new PdfPortfolioAttributeDefinition(newDataStore);
          definitions[item] = newDefinition;
        }
      }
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
    /// Gets the <see cref="PdfPortfolioAttributeDefinition"/> with the specified key.
    /// </summary>
    /// <param name="key">The attribute name.</param>
    /// <value>
    /// Attribute with specified name; otherwise null.
    /// </value>
    public PdfPortfolioAttributeDefinition this[string key]
    {
      get
      {
        if ((key == null) || (key.Length == 0))
        {
          throw new ArgumentNullException("key", "key cannot be null or empty.");
        }

        key = "/" + StubType.EscapeName(key);
        if (definitions.ContainsKey(key))
        {
          return definitions[key];
        }

        return null;
      }

      set
      {
        if ((key == null) || (key.Length == 0))
        {
          throw new ArgumentNullException("key", "key cannot be null or empty.");
        }

        if (key == "Type")
        {
          throw new ArgumentException("key", "'Type' is a reserved key.");
        }

        key = "/" + StubType.EscapeName(key);
        if (value != null)
        {
          dataStore[key] = value.DataStore;
          definitions[key] = value;
        }
        else
        {
          if (definitions.ContainsKey(key))
          {
            bool r = definitions.Remove(key);
          }

          dataStore.Remove(key);
        }
      }
    }

    /// <summary>
    /// Gets the attribute definitions keys.
    /// </summary>
    /// <value>
    /// The attribute definitions keys.
    /// </value>
    public string[] Keys
    {
      get
      {
        string[] keyArray = new string[definitions.Count];
        definitions.Keys.CopyTo(keyArray, 0);
        for (int i = 0; i < keyArray.Length; i++)
        {
          keyArray[i] = StubType.UnescapeName(keyArray[i].Substring(1));
        }

        return keyArray;
      }
    }
  }
}
