/*
 * Builds or loads the optional content properties dictionary: an OCGs array of every group, plus a
 * default configuration D with ON, OFF and Locked arrays. Each array is bound to a
 * PdfOptionalContentGroupList, so adding a group to a list writes it into the array. The loading
 * constructor creates any missing D, ON, OFF, Locked or Order entry. It then checks each group's
 * array membership to set DefaultState and Locked and to fill the matching lists, and finally
 * builds the display tree over Order. The public constructor builds the same structure empty, with
 * no Order entry.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Represents optional content properties.
	/// </summary>
	public class PdfOptionalContentProperties
	{
		private PdfCosDictionary _optionalContentPropertiesDictionary;
		private PdfOptionalContentGroupList _optionalContentGroupList;
		private PdfOptionalContentGroupList _enabledOptionalContentGroupList;
		private PdfOptionalContentGroupList _disabledOptionalContentGroupList;
		private PdfOptionalContentGroupList _lockedOptionalContentGroupList;
		private PdfOptionalContentDisplayTree _optionalContentDisplayTree;

		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentProperties"/> class.
		/// </summary>
		public PdfOptionalContentProperties()
		{
			_optionalContentPropertiesDictionary = new PdfCosDictionaryContainer();
			_optionalContentGroupList = new PdfOptionalContentGroupList();
			// The list's own array instance is stored, so groups added to the list later appear in
			// the dictionary.
			_optionalContentPropertiesDictionary[Core.PdfNames.OCGs] = _optionalContentGroupList.CosOCGArray;
			PdfCosDictionary defaultConfig = new PdfCosDictionary();
			defaultConfig[PdfNames.Name] = new PdfCosString("MIVOZA.PDF:OptionalContent");
			_enabledOptionalContentGroupList = new PdfOptionalContentGroupList();
			defaultConfig[PdfNames.ON] = _enabledOptionalContentGroupList.CosOCGArray;
			_disabledOptionalContentGroupList = new PdfOptionalContentGroupList();
			defaultConfig[PdfNames.OFF] = _disabledOptionalContentGroupList.CosOCGArray;
			_lockedOptionalContentGroupList = new PdfOptionalContentGroupList();
			defaultConfig[PdfNames.Locked] = _lockedOptionalContentGroupList.CosOCGArray;
			
			_optionalContentPropertiesDictionary[Core.PdfNames.D] = defaultConfig;
			_optionalContentDisplayTree = new PdfOptionalContentDisplayTree();
		}

		internal PdfOptionalContentProperties(PdfCosDictionary cosOCPropertiesDictionary)
		{
			_optionalContentPropertiesDictionary = cosOCPropertiesDictionary;
			_optionalContentGroupList = new PdfOptionalContentGroupList(cosOCPropertiesDictionary);
			PdfCosDictionary defaultConfig = cosOCPropertiesDictionary[Core.PdfNames.D] as PdfCosDictionary;
			if (defaultConfig == null)
			{
				defaultConfig = new PdfCosDictionary();
				cosOCPropertiesDictionary[Core.PdfNames.D] = defaultConfig;
			}

			// Records that ON was missing; in that case every group not listed in OFF is treated
			// as enabled.
			bool createDefaultConfigOnGroup = false;
			PdfCosArray cosEnabledOCGArray = defaultConfig[Core.PdfNames.ON] as PdfCosArray;
			if (cosEnabledOCGArray == null)
			{
				cosEnabledOCGArray = new PdfCosArray();
				defaultConfig[Core.PdfNames.ON] = cosEnabledOCGArray;
				createDefaultConfigOnGroup = true;
			}

			_enabledOptionalContentGroupList = new PdfOptionalContentGroupList();
			// Binding after construction means the list starts empty and does not read the array;
			// the loop below fills it.
			_enabledOptionalContentGroupList.CosOCGArray = cosEnabledOCGArray;

			PdfCosArray cosDisabledOCGArray = defaultConfig[Core.PdfNames.OFF] as PdfCosArray;
			if (cosDisabledOCGArray == null)
			{
				cosDisabledOCGArray = new PdfCosArray();
				defaultConfig[Core.PdfNames.OFF] = cosDisabledOCGArray;
			}
			_disabledOptionalContentGroupList = new PdfOptionalContentGroupList();
			_disabledOptionalContentGroupList.CosOCGArray = cosDisabledOCGArray;

			PdfCosArray cosLockedOCGArray = defaultConfig[Core.PdfNames.Locked] as PdfCosArray;
			if (cosLockedOCGArray == null)
			{
				cosLockedOCGArray = new PdfCosArray();
				defaultConfig[Core.PdfNames.Locked] = cosLockedOCGArray;
			}
			_lockedOptionalContentGroupList = new PdfOptionalContentGroupList();
			_lockedOptionalContentGroupList.CosOCGArray = cosLockedOCGArray;

			for (int i = 0; i < _optionalContentGroupList.Count; i++)
			{
				// Example: with groups A and B, OFF = [B] and no ON entry, A is enabled and B is
				// not.
				bool isEnabled = (cosEnabledOCGArray.IndexOf(_optionalContentGroupList[i].CosObject) != -1 || (createDefaultConfigOnGroup && cosDisabledOCGArray.IndexOf(_optionalContentGroupList[i].CosObject) == -1));
				bool isDisabled = (cosDisabledOCGArray.IndexOf(_optionalContentGroupList[i].CosObject) != -1);
				bool isLocked = (cosLockedOCGArray.IndexOf(_optionalContentGroupList[i].CosObject) != -1);

				if (isEnabled)
				{
					_optionalContentGroupList[i].DefaultState = PdfOptionalContentGroupDefaultState.On;
					// When ON was just created, this Add also appends the group's dictionary to
					// it, because it is not yet there; existing entries are not duplicated.
					_enabledOptionalContentGroupList.Add(_optionalContentGroupList[i]);
				}

				// This check runs after the enabled check, so a group found in both ON and OFF
				// ends with DefaultState Off and sits in both lists.
				if (isDisabled)
				{
					_optionalContentGroupList[i].DefaultState = PdfOptionalContentGroupDefaultState.Off;
					_disabledOptionalContentGroupList.Add(_optionalContentGroupList[i]);
				}

				if (isLocked)
				{
					_optionalContentGroupList[i].Locked = true;
					_lockedOptionalContentGroupList.Add(_optionalContentGroupList[i]);
				}
			}

			// An empty Order is created if missing; the tree is built over it and resolves groups
			// through the full group list.
			PdfCosArray displayTreeArray = defaultConfig[Core.PdfNames.Order] as PdfCosArray;
			if (displayTreeArray == null)
			{
				displayTreeArray = new PdfCosArray();
				defaultConfig[Core.PdfNames.Order] = displayTreeArray;
			}

			_optionalContentDisplayTree = new PdfOptionalContentDisplayTree(displayTreeArray, _optionalContentGroupList);
		}

		/// <summary>
		/// Setting this replaces only the reference; the lists stay bound to the arrays they were
		/// given.
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _optionalContentPropertiesDictionary;
			}
			set
			{
				_optionalContentPropertiesDictionary = value;
			}
		}

		internal PdfOptionalContentGroupList OptionalContentGroups
		{
			get
			{
				return _optionalContentGroupList;
			}
		}

		/// <summary>
		/// Membership of this list and the two below mirrors the ON, OFF and Locked arrays;
		/// changing a group's DefaultState or Locked does not move it.
		/// </summary>
		internal PdfOptionalContentGroupList EnabledOptionalContentGroups
		{
			get
			{
				return _enabledOptionalContentGroupList;
			}
		}

		internal PdfOptionalContentGroupList DisabledOptionalContentGroups
		{
			get
			{
				return _disabledOptionalContentGroupList;
			}
		}

		internal PdfOptionalContentGroupList LockedOptionalContentGroups
		{
			get
			{
				return _lockedOptionalContentGroupList;
			}
		}

		/// <summary>
		/// Gets display tree.
		/// </summary>
		public PdfOptionalContentDisplayTree DisplayTree
		{
			get
			{
				return _optionalContentDisplayTree;	
			}
		}
	}
}
