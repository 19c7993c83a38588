/*
 * Edits a single page-label range held in a page-label dictionary: the start value, the prefix and
 * the numbering style. The page index where the range begins is kept only in a field, because in
 * the file it is the key in the parent Nums array, and the collection writes it there. The public
 * constructor writes defaults for every entry, while the internal one wraps a loaded dictionary
 * and leaves the page index for the caller to set.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfPageLabelingRange
	{
		private PdfCosDictionary _pageLabelingRangeDict;

		private int _documentPageNumber;

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _pageLabelingRangeDict;
			}
			set
			{
				_pageLabelingRangeDict = value;
			}
		}

		/// <summary>
		/// Not stored in the dictionary; the owning collection reads it when it builds the number
		/// entry placed before this dictionary.
		/// </summary>
		public int DocumentPageNumber
		{
			get
			{
				return _documentPageNumber;
			}
			set
			{
				_documentPageNumber = value;
			}
		}

		public int LabelPageNumber
		{
			get
			{
				// A missing /St reads as 1, so the first page of a range is labelled 1 unless a
				// start value is given.
				return _pageLabelingRangeDict.GetKeyValueAsInt(PdfNames.St, 1);
			}
			set
			{
				_pageLabelingRangeDict[PdfNames.St] = new PdfCosNumber(value);
			}
		}

		public string Prefix
		{
			get
			{
				return _pageLabelingRangeDict.GetKeyValueAsString(PdfNames.P, "");
			}
			set
			{
				_pageLabelingRangeDict[PdfNames.P] = new PdfCosString(value);
			}
		}

		public PdfPageLabelNumberStyle PageLabelNumberStyle
		{
			get
			{
				PdfPageLabelNumberStyle result = PdfPageLabelNumberStyle.None;
				// Style names are compared as text with their leading slash; a missing or
				// unrecognised name gives None.
				string keyValueAsString = _pageLabelingRangeDict.GetKeyValueAsString(PdfNames.S, "");
				switch (keyValueAsString)
				{
				case "/D":
					result = PdfPageLabelNumberStyle.Arabic;
					break;
				case "/R":
					result = PdfPageLabelNumberStyle.UppercaseRoman;
					break;
				case "/r":
					result = PdfPageLabelNumberStyle.LowercaseRoman;
					break;
				case "/A":
					result = PdfPageLabelNumberStyle.UppercaseLetter;
					break;
				case "/a":
					result = PdfPageLabelNumberStyle.LowercaseLetter;
					break;
				}
				return result;
			}
			set
			{
				// Values outside the five styles, such as None, leave the text empty and that
				// empty name is what gets written.
				string text = "";
				switch (value)
				{
				case PdfPageLabelNumberStyle.Arabic:
					text = "/D";
					break;
				case PdfPageLabelNumberStyle.UppercaseRoman:
					text = "/R";
					break;
				case PdfPageLabelNumberStyle.LowercaseRoman:
					text = "/r";
					break;
				case PdfPageLabelNumberStyle.UppercaseLetter:
					text = "/A";
					break;
				case PdfPageLabelNumberStyle.LowercaseLetter:
					text = "/a";
					break;
				}
				_pageLabelingRangeDict[PdfNames.S] = new PdfCosName(text);
			}
		}

		/// <summary>
		/// Writes every entry, so a new range starts as arabic labels counting from 1 with no
		/// prefix, at document page 0.
		/// </summary>
		public PdfPageLabelingRange()
		{
			_pageLabelingRangeDict = new PdfCosDictionary();
			DocumentPageNumber = 0;
			LabelPageNumber = 1;
			Prefix = "";
			PageLabelNumberStyle = PdfPageLabelNumberStyle.Arabic;
		}

		internal PdfPageLabelingRange(PdfCosDictionary pageLabelingRangeDict)
		{
			_pageLabelingRangeDict = pageLabelingRangeDict;
		}
	}
}
