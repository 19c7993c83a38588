/*
 * Wraps a COS dictionary of viewer preference entries and exposes each entry as a typed property
 * that reads from and writes directly into that dictionary, which is the only state. Boolean and
 * integer getters fall back to a default when a key is absent. Enum getters match the stored name
 * string against known names and fall back to a default member on no match. Enum setters write "/"
 * plus the enum member name, and skip writing when the getter already reports the requested value.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfViewerPreferences
	{
		/// <summary>
		/// Shared with callers through CosDictionary, so edits made through either path are seen by
		/// both.
		/// </summary>
		private PdfCosDictionary _viewerPreferencesDict;

		public PdfCosDictionary CosDictionary
		{
			get
			{
				return _viewerPreferencesDict;
			}
		}

		public bool HideToolbar
		{
			get
			{
				// An absent key reads as false here and in the other boolean getters.
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.HideToolbar, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.HideToolbar] = new PdfCosBoolean(value);
			}
		}

		public bool HideMenubar
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.HideMenubar, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.HideMenubar] = new PdfCosBoolean(value);
			}
		}

		public bool HideWindowUI
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.HideWindowUI, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.HideWindowUI] = new PdfCosBoolean(value);
			}
		}

		public bool FitWindow
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.FitWindow, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.FitWindow] = new PdfCosBoolean(value);
			}
		}

		public bool CenterWindow
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.CenterWindow, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.CenterWindow] = new PdfCosBoolean(value);
			}
		}

		public bool DisplayDocumentTitle
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.DisplayDocTitle, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.DisplayDocTitle] = new PdfCosBoolean(value);
			}
		}

		public PdfDisplayMode NonFullScreenPageMode
		{
			get
			{
				PdfDisplayMode result = PdfDisplayMode.UseNone;
				// Any unrecognised name, for example "/Foo", matches no branch and leaves result
				// as UseNone.
				string keyValueAsString = _viewerPreferencesDict.GetKeyValueAsString(PdfNames.NonFullScreenPageMode, "/UseNone");
				if (keyValueAsString == "/UseNone")
				{
					result = PdfDisplayMode.UseNone;
				}
				else if (keyValueAsString == "/UseOutlines")
				{
					result = PdfDisplayMode.UseOutlines;
				}
				else if (keyValueAsString == "/UseThumbs")
				{
					result = PdfDisplayMode.UseThumbs;
				}
				else if (keyValueAsString == "/FullScreen")
				{
					result = PdfDisplayMode.FullScreen;
				}
				else if (keyValueAsString == "/UseOC")
				{
					result = PdfDisplayMode.UseOC;
				}
				else if (keyValueAsString == "/UseAttachments")
				{
					result = PdfDisplayMode.UseAttachments;
				}
				return result;
			}
			set
			{
				// Comparing through the getter means setting UseNone when the key is absent writes
				// nothing. The same holds when the key holds an unrecognised name, so that name
				// stays in the dictionary.
				if (NonFullScreenPageMode != value)
				{
					// ToString gives the member name, so UseOutlines is stored as "/UseOutlines",
					// the same string the getter matches.
					_viewerPreferencesDict[PdfNames.NonFullScreenPageMode] = new PdfCosName("/" + value.ToString());
				}
			}
		}

		public PdfPrintScaling PrintScaling
		{
			get
			{
				PdfPrintScaling result = PdfPrintScaling.AppDefault;
				string keyValueAsString = _viewerPreferencesDict.GetKeyValueAsString(PdfNames.PrintScaling, "/AppDefault");
				// Any name other than "/None" reads as AppDefault.
				if (keyValueAsString == "/AppDefault")
				{
					result = PdfPrintScaling.AppDefault;
				}
				else if (keyValueAsString == "/None")
				{
					result = PdfPrintScaling.None;
				}
				return result;
			}
			set
			{
				if (PrintScaling != value)
				{
					_viewerPreferencesDict[PdfNames.PrintScaling] = new PdfCosName("/" + value.ToString());
				}
			}
		}

		public PdfDuplexPrinting DuplexPrinting
		{
			get
			{
				PdfDuplexPrinting result = PdfDuplexPrinting.None;
				string keyValueAsString = _viewerPreferencesDict.GetKeyValueAsString(PdfNames.Duplex, "/None");
				if (keyValueAsString == "/None")
				{
					result = PdfDuplexPrinting.None;
				}
				else if (keyValueAsString == "/Simplex")
				{
					result = PdfDuplexPrinting.Simplex;
				}
				else if (keyValueAsString == "/DuplexFlipLongEdge")
				{
					result = PdfDuplexPrinting.DuplexFlipLongEdge;
				}
				else if (keyValueAsString == "/DuplexFlipShortEdge")
				{
					result = PdfDuplexPrinting.DuplexFlipShortEdge;
				}
				return result;
			}
			set
			{
				if (DuplexPrinting != value)
				{
					// None is written as a null entry rather than the name "/None". The getter
					// reads both an absent key and "/None" as None.
					if (value == PdfDuplexPrinting.None)
					{
						_viewerPreferencesDict[PdfNames.Duplex] = null;
					}
					else
					{
						_viewerPreferencesDict[PdfNames.Duplex] = new PdfCosName("/" + value.ToString());
					}
				}
			}
		}

		public bool PickTrayByPdfSize
		{
			get
			{
				return _viewerPreferencesDict.GetKeyValueAsBool(PdfNames.PickTrayByPDFSize, defaultValue: false);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.PickTrayByPDFSize] = new PdfCosBoolean(value);
			}
		}

		public int[] PrintPageRange
		{
			get
			{
				int[] result = null;
				// A missing entry, or one that is not an array, yields null rather than an empty
				// array.
				PdfCosArray pdfCosArray = _viewerPreferencesDict[PdfNames.PrintPageRange] as PdfCosArray;
				if (pdfCosArray != null)
				{
					result = pdfCosArray.ToIntArray();
				}
				return result;
			}
			set
			{
				if (value == null)
				{
					_viewerPreferencesDict[PdfNames.PrintPageRange] = null;
					return;
				}
				// Entries are taken as pairs, so { 1, 3, 5 } throws while { 1, 3, 5, 7 } is
				// stored. The content of each pair is not checked.
				if (value.Length % 2 == 1)
				{
					throw new System.ArgumentException("PrintPageRange array must have an even number of elements.");
				}
				_viewerPreferencesDict[PdfNames.PrintPageRange] = new PdfCosArray(value);
			}
		}

		public int NumberOfCopies
		{
			get
			{
				// An absent entry reads as one copy. The setter stores any int without a range
				// check.
				return _viewerPreferencesDict.GetKeyValueAsInt(PdfNames.NumCopies, 1);
			}
			set
			{
				_viewerPreferencesDict[PdfNames.NumCopies] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Starts from an empty dictionary, so every getter returns its default until a value is
		/// set.
		/// </summary>
		public PdfViewerPreferences()
			: this(new PdfCosDictionary())
		{
		}

		/// <summary>
		/// Keeps the passed dictionary itself rather than a copy, so setters change the caller's
		/// object.
		/// </summary>
		internal PdfViewerPreferences(PdfCosDictionary viewerPreferencesDict)
		{
			_viewerPreferencesDict = viewerPreferencesDict;
		}
	}
}
