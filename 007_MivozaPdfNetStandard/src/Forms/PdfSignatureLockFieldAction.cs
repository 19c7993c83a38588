/*
 * Wraps a PDF signature field lock dictionary, reading and writing its Action entry as an enum and
 * its Fields entry as a string array. The public constructor builds a new dictionary that locks
 * all fields. The internal constructor wraps an existing dictionary.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms;

/// <summary>
/// PdfSignatureLockFieldAction
/// </summary>
public class PdfSignatureLockFieldAction
{
	private PdfCosDictionary dictionary;

	/// <summary>
	/// Chains to the internal constructor, so the dictionary field is set before the entries below
	/// are written.
	/// </summary>
	public PdfSignatureLockFieldAction() : this(new PdfCosDictionaryContainer())
	{
		dictionary[PdfNames.Type] = PdfNames.SigFieldLock;
		dictionary[PdfNames.Action] = PdfNames.All;
	}

	internal PdfSignatureLockFieldAction(PdfCosDictionary actionDictionary)
	{
		dictionary = actionDictionary;
	}

	internal PdfCosDictionary Dictionary
	{
		get
		{
			return dictionary;
		}
	}

	/// <summary>
	/// Gets or sets the type of the signature lock.
	/// </summary>
	/// <value>The type of the signature lock.</value>
	public PdfSignatureLockType SignatureLockType
	{
		get
		{
			PdfSignatureLockType result = PdfSignatureLockType.All;
			// A missing Action entry defaults to "/All", and so does any value not matched below.
			string actionString = dictionary.GetKeyValueAsString("/Action", "/All");

			if (actionString == "/All") result = PdfSignatureLockType.All;
			else if (actionString == "/Exclude") result = PdfSignatureLockType.Exclude;
			else if (actionString == "/Include") result = PdfSignatureLockType.Include;

			return result;
		}
		set
		{
			// The name comes from the enum member, so Exclude is written as "/Exclude", which the
			// getter maps back.
			dictionary[PdfNames.Action] = new PdfCosName("/" + value.ToString());
		}
	}

	/// <summary>
	/// Gets or sets the fields.
	/// </summary>
	/// <value>The fields.</value>
	public string[] Fields
	{
		get
		{
			List<string> fields = new List<string>();

			// The as cast yields null when Fields is missing or not an array, so the getter then
			// returns an empty array.
			PdfCosArray actionFields = dictionary[PdfNames.Fields] as PdfCosArray;

			if (actionFields != null)
			{
				for (int i = 0; i < actionFields.Length; i++)
				{
					fields.Add(actionFields.GetElementAsString(i));
				}
			}

			return fields.ToArray();
		}
		set
		{
			if (value == null)
			{
				dictionary[PdfNames.Fields] = null;
			}
			else
			{
				PdfCosArray actionFields = new PdfCosArray();
				for (int i = 0; i < value.Length; i++)
				{
					actionFields.Add(new PdfCosString(value[i]));
				}

				dictionary[PdfNames.Fields] = actionFields;
			}
		}
	}
}
