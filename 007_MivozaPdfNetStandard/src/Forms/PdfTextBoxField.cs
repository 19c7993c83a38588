using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms;

/// <summary>
/// Represents PdfTextBoxField object.
/// </summary>
public class PdfTextBoxField : PdfField
{
	public PdfTextBoxField(string name) : base(name)
	{
		ValidateName(name);
		Type = PdfFieldType.TextBox;
		FieldDictionary[PdfNames.FT] = PdfNames.Tx;
		FieldDictionary[PdfNames.Type] = PdfNames.Annot;
		FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
		FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
		FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
		FieldDictionary[PdfNames.T] = new PdfCosString(name);

		PdfCosDictionary borderStyle = new PdfCosDictionary();
		borderStyle[PdfNames.S] = PdfNames.S;
		borderStyle[PdfNames.W] = new PdfCosNumber(1);
		FieldDictionary[PdfNames.BS] = borderStyle;

		this.Scroll = true;
		this.ReadOnly = false;

		HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
		CreateWidgets();

		Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
		Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
	}

	internal PdfTextBoxField(string fieldName, PdfCosDictionary fieldDictionary, bool initialize) : base(fieldName)
	{
		Type = PdfFieldType.TextBox;
		FieldDictionary = fieldDictionary;

		if (initialize)
		{
			name = fieldName;
			HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
		}

		CreateWidgets();
	}

	// FIELD VALUE
	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	/// <value>The text.</value>
	public string Text
	{
		get
		{
			return FieldDictionary.GetKeyValueAsString("/V", null);
		}
		set
		{
			SetFieldValue(value);
		}
	}

	// FIELD FLAGS
	/// <summary>
	/// Gets or sets a value indicating whether multiline is in effect,
	/// so the field may contain multiple lines of text.
	/// </summary>
	/// <value><c>true</c> if multiline; otherwise, <c>false</c>.</value>
	public bool Multiline
	{
		get
		{
			return (FieldFlags & 4096) == 4096;
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags |= 4096;
			}
			else
			{
				currentFlags &= ~4096;
			}

			FieldFlags = currentFlags;

			if (Multiline)
			{
				Password = false;
				Comb = false;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the contents of a
	/// multiline field are scrolled vertically if required.
	/// </summary>
	/// <value><c>true</c> if scroll; otherwise, <c>false</c>.</value>
	public bool Scroll
	{
		get
		{
			return !((FieldFlags & 8388608) == 8388608);
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags &= ~8388608;
			}
			else
			{
				currentFlags |= 8388608;
			}

			FieldFlags = currentFlags;

		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether spellCheck is being applied to the field.
	///  Default value: true.
	/// </summary>
	/// <value><c>true</c> if spell check; otherwise, <c>false</c>.</value>
	public bool SpellCheck
	{
		get
		{
			return !((FieldFlags & 4194304) == 4194304);
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags &= ~4194304;
			}
			else
			{
				currentFlags |= 4194304;
			}

			FieldFlags = currentFlags;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the field is intended for entering a secure
	/// password that should not be echoed visibly to the screen.
	/// </summary>
	/// <value><c>true</c> if password; otherwise, <c>false</c>.</value>
	public bool Password
	{
		get
		{
			return (FieldFlags & 8192) == 8192;
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags |= 8192;
			}
			else
			{
				currentFlags &= ~8192;
			}

			FieldFlags = currentFlags;

			if (Password)
			{
				Multiline = false;
				Comb = false;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether comb mode.
	/// </summary>
	/// <value><c>true</c> if comb; otherwise, <c>false</c>.</value>
	public bool Comb
	{
		get
		{
			return (FieldFlags & 16777216) == 16777216;
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags |= 16777216;
			}
			else
			{
				currentFlags &= ~16777216;
			}

			FieldFlags = currentFlags;

			if (value)
			{
				Multiline = false;
				Password = false;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the text in the field represents the pathname of a file
	/// whose contents are to be submitted as the value of the field.
	/// </summary>
	/// <value><c>true</c> if file select; otherwise, <c>false</c>.</value>
	public bool FileSelect
	{
		get
		{
			return (FieldFlags & 1048576) == 1048576;
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags |= 1048576;
			}
			else
			{
				currentFlags &= ~1048576;
			}

			FieldFlags = currentFlags;

			if (FileSelect)
			{
				SpellCheck = false;
				Scroll = true;
				Password = false;
				Multiline = false;
			}
		}
	}

	/// <summary>
	/// Gets or sets the default value.
	/// </summary>
	/// <value>The default value.</value>
	public string DefaultValue
	{
		get
		{
			return FieldDictionary.GetKeyValueAsString("/DV", null);
		}
		set
		{
			if (value == null)
			{
				FieldDictionary[PdfNames.DV] = null;
			}
			else
			{
				FieldDictionary[PdfNames.DV] = new PdfCosString(value);
			}
		}
	}

	internal bool RichText
	{
		get
		{
			return (FieldFlags & 33554432) == 33554432;
		}
		set
		{
			int currentFlags = FieldFlags;
			if (value)
			{
				currentFlags |= 33554432;
			}
			else
			{
				currentFlags &= ~33554432;
			}

			FieldFlags = currentFlags;
		}
	}

	// SPECIFIC PROPERTIES

	/// <summary>
	/// Gets or sets the maximum length of the field's text.
	/// </summary>
	/// <value>The length of the max.</value>
	public int MaxLength
	{
		get
		{
			return FieldDictionary.GetKeyValueAsInt("/MaxLen", 0);
		}
		set
		{
			if (MaxLength != value)
			{
				FieldDictionary[PdfNames.MaxLen] = new PdfCosNumber(value);
			}
		}
	}

	protected override void SetFieldValue(object value)
	{
		if (value != Value)
		{
			if (value != null)
			{
				FieldDictionary[PdfNames.V] = new PdfCosString(value.ToString());
			}
			else
			{
				FieldDictionary[PdfNames.V] = null;
			}

			for (int i = 0; i < Widgets.Count; i++)
			{
				Widgets[i].CreateNormalAppearance();
			}
		}
	}

	internal override void ImportFdfField(EmulatorSet importData)
	{
		bool wasReadOnly = ReadOnly;
		ReadOnly = false;
		Value = importData.Value;
		Text = importData.Value;
		ReadOnly = wasReadOnly;

		base.ImportFdfField(importData);

		if (importData.FieldFlags != long.MaxValue)
		{
			Multiline = ((importData.FieldFlags & 4096) == 4096);
			Password = ((importData.FieldFlags & 8192) == 8192);
			SpellCheck = !((importData.FieldFlags & 4194304) == 4194304);
			Scroll = !((importData.FieldFlags & 8388608) == 8388608);
			Comb = ((importData.FieldFlags & 16777216) == 16777216);
			return;
		}

		if (importData.SetFieldFlags != long.MaxValue)
		{
			Multiline = Multiline || ((importData.SetFieldFlags & 4096) == 4096);
			Password = Password || ((importData.SetFieldFlags & 8192) == 8192);
			SpellCheck = SpellCheck && !((importData.SetFieldFlags & 4194304) == 4194304);
			Scroll = Scroll && !((importData.SetFieldFlags & 8388608) == 8388608);
			Comb = Comb || ((importData.SetFieldFlags & 16777216) == 16777216);
		}

		if (importData.ClearFieldFlags != long.MaxValue)
		{
			Multiline = Multiline && !((importData.ClearFieldFlags & 4096) == 4096);
			Password = Password && !((importData.ClearFieldFlags & 8192) == 8192);
			SpellCheck = SpellCheck || ((importData.ClearFieldFlags & 4194304) == 4194304);
			Scroll = Scroll || ((importData.ClearFieldFlags & 8388608) == 8388608);
			Comb = Comb && !((importData.ClearFieldFlags & 16777216) == 16777216);
		}
	}

	internal override void ImportXfdfField(IconInfo importValue)
	{
		bool wasReadOnly = ReadOnly;
		ReadOnly = false;
		Value = importValue.Value;
		Text = importValue.Value;
		ReadOnly = wasReadOnly;
	}
}
