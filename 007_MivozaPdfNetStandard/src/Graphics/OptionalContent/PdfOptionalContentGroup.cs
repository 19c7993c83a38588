/*
 * Wraps an optional content group dictionary and exposes its name, default state, lock flag, and
 * view, print and export usage states. The public constructor builds a new dictionary typed as OCG
 * and gives the group a unique marker. The internal constructor wraps an existing dictionary,
 * leaves the marker null and sets DefaultState to None. Name and the three usage states read and
 * write the dictionary directly. DefaultState and Locked live only in fields, which
 * PdfOptionalContentProperties fills from its ON, OFF and Locked arrays when it loads a document.
 */
using System;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents optional content group (OCG).
	/// </summary>
	public class PdfOptionalContentGroup
	{
		/// <summary>
		/// The wrapped COS dictionary that holds Name and Usage; anything else holding the same
		/// dictionary sees the changes made through this object.
		/// </summary>
		PdfCosDictionary _optionalContentGroupDictionary;
		/// <summary>
		/// Marker text that begins with a slash, like a name value; it is null for loaded groups
		/// unless MarkedContent is set.
		/// </summary>
		string _marker;
		PdfOptionalContentGroupDefaultState _defaultState;
		bool _locked;

		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentGroup"/> class.
		/// </summary>
		public PdfOptionalContentGroup()
		{
			// Guid format "N" gives 32 hex digits with no hyphens, so each new group gets a marker
			// such as "/OCG_" followed by those digits.
			_marker = "/OCG_" + Guid.NewGuid().ToString("N");
			// Built as the container type, which the inline image writer emits as an "n 0 R"
			// reference instead of writing it inline.
			_optionalContentGroupDictionary = new PdfCosDictionaryContainer();
			_optionalContentGroupDictionary[PdfNames.Type] = PdfNames.OCG;
			_defaultState = PdfOptionalContentGroupDefaultState.On;
			_locked = false;
		}

		/// <summary>
		/// Locked starts false and DefaultState starts None; the properties loader changes them
		/// only for groups listed in its ON, OFF or Locked arrays.
		/// </summary>
		internal PdfOptionalContentGroup(PdfCosDictionary cosOCGDictionary)
		{
			_optionalContentGroupDictionary = cosOCGDictionary;
			_defaultState = PdfOptionalContentGroupDefaultState.None;
		}

		/// <summary>
		/// The group lists find groups by this dictionary reference, so replacing it after a group
		/// has been added leaves the old dictionary in their arrays.
		/// </summary>
		internal PdfCosDictionary CosObject
		{
			get
			{
				return _optionalContentGroupDictionary;
			}
			set
			{
				_optionalContentGroupDictionary = value;
			}
		}

		internal string MarkedContent
		{
			get
			{
				return _marker;
			}
			set
			{
				_marker = value;
			}
		}

		/// <summary>
		/// Gets or sets name of optional content group.
		/// </summary>
		public string Name
		{
			get
			{
				// Returns null when the dictionary has no /Name entry.
				return _optionalContentGroupDictionary.GetKeyValueAsString("/Name", null);
			}

			set
			{
				// An empty string is rejected too, and it also raises ArgumentNullException.
				if (String.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("Name");
				}

				_optionalContentGroupDictionary[PdfNames.Name] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets default state.
		/// </summary>
		public PdfOptionalContentGroupDefaultState DefaultState
		{
			// Reading or writing this touches no dictionary and does not move the group between
			// the ON and OFF arrays.
			get
			{
				return _defaultState;
			}
			set
			{
				_defaultState = value;
			}
		}

		/// <summary>
		/// Gets or sets value of locked indicator.
		/// </summary>
		/// <remarks>Locked group indicates that user operations should not force this optional content group on or off.</remarks>
		public bool Locked
		{
			// Held only in this field, so setting it does not add the group to the Locked array.
			get
			{
				return _locked;
			}

			set
			{
				_locked = value; 
			}
		}


		/// <summary>
		/// Gets or sets current view state of optional content group.
		/// </summary>
		public PdfOptionalContentGroupVisibilityState VisibilityState
		{
			get
			{
				// If Usage, View or ViewState is missing, or ViewState is neither /ON nor /OFF,
				// the result is VisibleWhenOn.
				PdfOptionalContentGroupVisibilityState state = PdfOptionalContentGroupVisibilityState.VisibleWhenOn;
				PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
				if (usageDictionary != null)
				{
					PdfCosDictionary viewDictionary = usageDictionary[PdfNames.View] as PdfCosDictionary;
					if (viewDictionary != null)
					{
						// The value is compared with its leading slash, so it is checked against
						// "/ON" and "/OFF".
						string viewState = viewDictionary.GetKeyValueAsString("/ViewState", "");
						if (viewState == "/ON")
						{
							state = PdfOptionalContentGroupVisibilityState.AlwaysVisible;
						}
						else if (viewState == "/OFF")
						{
							state = PdfOptionalContentGroupVisibilityState.NeverVisible;
						}
					}
				}
				return state;
			}

			set
			{
				// Writing the value already in effect changes nothing, so no Usage dictionary is
				// created just to store the default.
				if (value != VisibilityState)
				{
					PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
					if (usageDictionary == null)
					{
						// A Usage dictionary is created only for the two explicit states; any
						// other value returns without writing anything.
						if (value == PdfOptionalContentGroupVisibilityState.AlwaysVisible || value == PdfOptionalContentGroupVisibilityState.NeverVisible)
						{
							usageDictionary = new PdfCosDictionary();
							_optionalContentGroupDictionary[PdfNames.Usage] = usageDictionary;
						}
						else
						{
							return;
						}
					}

					if (value == PdfOptionalContentGroupVisibilityState.VisibleWhenOn)
					{
						// Going back to the default stores null under View, while other Usage
						// entries such as Print stay as they are.
						usageDictionary[PdfNames.View] = null;
					}
					else
					{
						PdfCosDictionary viewDictionary = usageDictionary[PdfNames.View] as PdfCosDictionary;
						if (viewDictionary == null)
						{
							viewDictionary = new PdfCosDictionary();
							usageDictionary[PdfNames.View] = viewDictionary;
						}
						// An existing View dictionary is reused, so its other keys are kept;
						// AlwaysVisible writes /ON and every other value written here writes /OFF.
						viewDictionary[PdfNames.ViewState] = (value == PdfOptionalContentGroupVisibilityState.AlwaysVisible ? PdfNames.ON : PdfNames.OFF);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets current print state of optional content group.
		/// </summary>
		public PdfOptionalContentGroupPrintState PrintState
		{
			get
			{
				// Uses the same rules as VisibilityState, reading /Print and /PrintState; anything
				// unset or unrecognised yields PrintWhenVisible.
				PdfOptionalContentGroupPrintState state = PdfOptionalContentGroupPrintState.PrintWhenVisible;
				PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
				if (usageDictionary != null)
				{
					PdfCosDictionary printDictionary = usageDictionary[PdfNames.Print] as PdfCosDictionary;
					if (printDictionary != null)
					{
						string viewState = printDictionary.GetKeyValueAsString("/PrintState", "");
						if (viewState == "/ON")
						{
							state = PdfOptionalContentGroupPrintState.AlwaysPrint;
						}
						else if (viewState == "/OFF")
						{
							state = PdfOptionalContentGroupPrintState.NeverPrint;
						}
					}
				}
				return state;
			}

			set
			{
				// Follows the VisibilityState setter: Usage is created only for AlwaysPrint or
				// NeverPrint, and PrintWhenVisible stores null under Print.
				if (value != PrintState)
				{
					PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
					if (usageDictionary == null)
					{
						if (value == PdfOptionalContentGroupPrintState.AlwaysPrint || value == PdfOptionalContentGroupPrintState.NeverPrint)
						{
							usageDictionary = new PdfCosDictionary();
							_optionalContentGroupDictionary[PdfNames.Usage] = usageDictionary;
						}
						else
						{
							return;
						}
					}

					if (value == PdfOptionalContentGroupPrintState.PrintWhenVisible)
					{
						usageDictionary[PdfNames.Print] = null;
					}
					else
					{
						PdfCosDictionary printDictionary = usageDictionary[PdfNames.Print] as PdfCosDictionary;
						if (printDictionary == null)
						{
							printDictionary = new PdfCosDictionary();
							usageDictionary[PdfNames.Print] = printDictionary;
						}
						// AlwaysPrint writes /ON and any other explicit value writes /OFF, in a
						// Print dictionary that is reused if present.
						printDictionary[PdfNames.PrintState] = (value == PdfOptionalContentGroupPrintState.AlwaysPrint ? PdfNames.ON : PdfNames.OFF);
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets current export state of optional content group.
		/// </summary>
		public PdfOptionalContentGroupExportState ExportState
		{
			get
			{
				// Reads /Export and /ExportState; when they are missing or hold another value, the
				// result is ExportWhenVisible.
				PdfOptionalContentGroupExportState state = PdfOptionalContentGroupExportState.ExportWhenVisible;
				PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
				if (usageDictionary != null)
				{
					PdfCosDictionary exportDictionary = usageDictionary[PdfNames.Export] as PdfCosDictionary;
					if (exportDictionary != null)
					{
						string exportState = exportDictionary.GetKeyValueAsString("/ExportState", "");
						if (exportState == "/ON")
						{
							state = PdfOptionalContentGroupExportState.AlwaysExport;
						}
						else if (exportState == "/OFF")
						{
							state = PdfOptionalContentGroupExportState.NeverExport;
						}
					}
				}
				return state;
			}

			set
			{
				// Uses the same pattern as the other usage setters: nothing is written when the
				// value is unchanged, and Usage is created only for an explicit state.
				if (value != ExportState)
				{
					PdfCosDictionary usageDictionary = _optionalContentGroupDictionary[PdfNames.Usage] as PdfCosDictionary;
					if (usageDictionary == null)
					{
						if (value == PdfOptionalContentGroupExportState.AlwaysExport || value == PdfOptionalContentGroupExportState.NeverExport)
						{
							usageDictionary = new PdfCosDictionary();
							_optionalContentGroupDictionary[PdfNames.Usage] = usageDictionary;
						}
						else
						{
							return;
						}
					}

					if (value == PdfOptionalContentGroupExportState.ExportWhenVisible)
					{
						usageDictionary[PdfNames.Export] = null;
					}
					else
					{
						PdfCosDictionary exportDictionary = usageDictionary[PdfNames.Export] as PdfCosDictionary;
						if (exportDictionary == null)
						{
							exportDictionary = new PdfCosDictionary();
							usageDictionary[PdfNames.Export] = exportDictionary;
						}
						// AlwaysExport writes /ON; any other explicit value writes /OFF.
						exportDictionary[PdfNames.ExportState] = (value == PdfOptionalContentGroupExportState.AlwaysExport ? PdfNames.ON : PdfNames.OFF);
					}
				}
			}
		}
	}
}
