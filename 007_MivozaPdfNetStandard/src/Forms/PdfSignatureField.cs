/*
 * Creates and loads signature form fields whose single dictionary doubles as the widget
 * annotation, and keeps that dictionary in step with the signature and lock-action objects. New
 * fields get default widget entries and a border style of width 1. Loaded fields rebuild both
 * objects from their V and Lock entries. Setting Signature rewrites V and then redraws or clears
 * the first widget's normal appearance, while setting LockFieldAction only rewrites Lock.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms;

/// <summary>
/// PdfSignatureField
/// </summary>
public class PdfSignatureField : PdfField
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfSignatureField"/> class.
	/// </summary>
	/// <param name="name">The name.</param>
	public PdfSignatureField(string name) : base(name)
	{
		// Only this constructor validates the name; the loading constructor does not.
		ValidateName(name);
		Type = PdfFieldType.Signature;
		FieldDictionary[PdfNames.FT] = PdfNames.Sig;
		FieldDictionary[PdfNames.T] = new PdfCosString(name);
		FieldDictionary[PdfNames.Type] = PdfNames.Annot;
		FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
		FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
		FieldDictionary[PdfNames.F] = new PdfCosNumber(4);

		PdfCosDictionary borderStyle = new PdfCosDictionary();
		borderStyle[PdfNames.S] = PdfNames.S;
		borderStyle[PdfNames.W] = new PdfCosNumber(1);
		FieldDictionary[PdfNames.BS] = borderStyle;

		HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
		CreateWidgets();
	}

	/// <summary>
	/// When initialize is false, HierarchyRoot is left unset, but the lock action and signature are
	/// still rebuilt from the dictionary. This constructor does not call CreateAppearance.
	/// </summary>
	internal PdfSignatureField(string fieldName, PdfCosDictionary fieldDictionary, bool initialize) : base(fieldName)
	{
		Type = PdfFieldType.Signature;
		FieldDictionary = fieldDictionary;

		PdfCosDictionary lockActionDictionary = FieldDictionary[PdfNames.Lock] as PdfCosDictionary;

		if (lockActionDictionary != null)
		{
			lockFieldAction = new PdfSignatureLockFieldAction(lockActionDictionary);
		}

		if (initialize)
		{
			HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
		}

		PdfCosDictionary signDictionary = FieldDictionary[PdfNames.V] as PdfCosDictionary;

		if (signDictionary != null)
		{
			signature = new PdfDigitalSignature(signDictionary);
		}

		CreateWidgets();
	}

	/// <summary>
	/// PdfDigitalSignature
	/// </summary>
	public PdfDigitalSignature Signature
	{
		get
		{
			return signature;
		}
		set
		{
			signature = value;
			// A null signature writes null for V and, through CreateAppearance, sets the widget's
			// NormalAppearance to null.
			if (signature == null)
			{
				FieldDictionary[PdfNames.V] = null;
			}
			else
			{
				FieldDictionary[PdfNames.V] = signature.SignatureDictionary;
			}

			CreateAppearance();
		}
	}

	/// <summary>
	/// PdfSignatureLockFieldAction
	/// </summary>
	public PdfSignatureLockFieldAction LockFieldAction
	{
		get
		{
			return lockFieldAction;
		}
		set
		{
			lockFieldAction = value;
			if (lockFieldAction == null)
			{
				FieldDictionary[PdfNames.Lock] = null;
			}
			else
			{
				FieldDictionary[PdfNames.Lock] = lockFieldAction.Dictionary;
			}
		}
	}

	protected internal override void CreateAppearance()
	{
		// Only Widgets[0] is touched, so any further widgets keep their current appearance.
		PdfSignatureWidget widget = Widgets[0] as PdfSignatureWidget;
		if (signature == null)
		{
			// no signature: remove appearance
			widget.NormalAppearance = null;
		}
		else
		{
			widget.CreateNormalAppearance();
		}
	}

	private PdfDigitalSignature signature;
	private PdfSignatureLockFieldAction lockFieldAction;
}
