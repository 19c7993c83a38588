/*
 * Draws the visible appearance of a signature widget from the signature held by its field.
 * CreateNormalAppearance sizes the appearance from the widget rectangle, then writes up to four
 * Helvetica lines (contact, reason, location, signing date) into one form XObject. That form and a
 * second form with nothing drawn in it are stretched into a 100 by 100 container. The container is
 * then stretched over the whole appearance.
 */
using System;
using System.Globalization;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms;

/// <summary>
/// PdfSignatureWidget
/// </summary>
public class PdfSignatureWidget : PdfFieldWidget
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfSignatureWidget" /> class.
	/// </summary>
	public PdfSignatureWidget() { }

	internal PdfSignatureWidget(PdfCosDictionary widgetDictionary) : base(widgetDictionary) { }

	internal PdfSignatureField SignatureField
	{
		get
		{
			return Field as PdfSignatureField;
		}
	}

	internal override void CreateNormalAppearance()
	{
		// Without a signature it returns at once and leaves NormalAppearance unchanged;
		// PdfSignatureField sets it to null itself in that case.
		if (SignatureField.Signature == null)
		{
			return;
		}

		PdfStandardRectangle fieldRectangle = Rectangle; // updated widget rectangle
		int rotation = Rotation;
		double apperanceWidth = fieldRectangle.Width;
		double appearanceHeight = fieldRectangle.Height;

		// Quarter turns swap the sides: a 200 by 50 rectangle at rotation 90 gives a 50 by 200
		// appearance, while 0 and 180 keep the shape.
		switch (rotation)
		{
			case 90:
			case 270:
			case -90:
			case -270:
				{
					double tmp = apperanceWidth;
					apperanceWidth = appearanceHeight;
					appearanceHeight = tmp;
					break;
				}
		}

		NormalAppearance = new PdfAnnotationAppearance(apperanceWidth, appearanceHeight);
		PdfCosArray transformationMatrix = UncheckActivator();

		appearance.ContentStreamContainer[PdfNames.Matrix] = transformationMatrix;

		PdfStandardFont referenceFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
		// Text falls back to black when the widget has no TextColor.
		PdfBrush referenceFontBrush = new PdfBrush(TextColor != null ? TextColor : new PdfRgbColor(0, 0, 0));

		// A line is empty when its entry is null or empty, and empty lines are skipped below
		// rather than left as gaps.
		string signatureLine1 = string.IsNullOrEmpty(SignatureField.Signature.ContactInfo) ? "" : ("Digitally signed by " + SignatureField.Signature.ContactInfo);
		string signatureLine2 = string.IsNullOrEmpty(SignatureField.Signature.Reason) ? "" : ("Reason: " + SignatureField.Signature.Reason);
		string signatureLine3 = string.IsNullOrEmpty(SignatureField.Signature.Location) ? "" : ("Location: " + SignatureField.Signature.Location);
		string signatureLine4 = "";

		// The date line stays empty if the M entry is missing or is not a string.
		PdfCosString signDate = SignatureField.Signature.SignatureDictionary[PdfNames.M] as PdfCosString;
		if (signDate != null)
		{
			signatureLine4 = string.Format(CultureInfo.InvariantCulture, "{0}", ProjectTable.ParsePdfDate(signDate.Value));
		}

		double signatureFormWidth1 = referenceFont.GetTextWidth(signatureLine1);
		double signatureFormWidth2 = referenceFont.GetTextWidth(signatureLine2);
		double signatureFormWidth3 = referenceFont.GetTextWidth(signatureLine3);
		double signatureFormWidth4 = referenceFont.GetTextWidth(signatureLine4);

		// The widest line plus 2 leaves one unit of margin on each side of text drawn at x = 1.
		double formWidth = Math.Max(Math.Max(Math.Max(signatureFormWidth1, signatureFormWidth2), signatureFormWidth3), signatureFormWidth4) + 2;

		PdfFormXObject signatureForm1 = new PdfFormXObject(formWidth, 40);
		signatureForm1.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n2");
		// Lines stack from y = 1 in steps of 10, the font size, so four fit in the 40-high form.
		// With no reason, the location line moves up to y = 11.
		double itemY = 1;

		if (signatureLine1 != "")
		{
			signatureForm1.Graphics.DrawString(signatureLine1, referenceFont, referenceFontBrush, 1, itemY);
			itemY += 10;
		}

		if (signatureLine2 != "")
		{
			signatureForm1.Graphics.DrawString(signatureLine2, referenceFont, referenceFontBrush, 1, itemY);
			itemY += 10;
		}

		if (signatureLine3 != "")
		{
			signatureForm1.Graphics.DrawString(signatureLine3, referenceFont, referenceFontBrush, 1, itemY);
			itemY += 10;
		}

		if (signatureLine4 != "")
		{
			signatureForm1.Graphics.DrawString(signatureLine4, referenceFont, referenceFontBrush, 1, itemY);
			itemY += 10;
		}

		PdfFormXObject signatureForm0 = new PdfFormXObject(formWidth, 40);
		signatureForm0.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n0");
		PdfFormXObject containerForm = new PdfFormXObject(100, 100);
		// The forms are stretched to 100 by 100, and the container is then stretched over the
		// appearance, so the scaling is uneven: a 150 by 40 form in a 200 by 50 appearance is
		// scaled 4/3 across and 1.25 vertically.
		containerForm.Graphics.DrawFormXObject(signatureForm0, 0, 0, containerForm.Width, containerForm.Height);
		containerForm.Graphics.DrawFormXObject(signatureForm1, 0, 0, containerForm.Width, containerForm.Height);

		// Draw form via scale transformation
		appearance.Graphics.DrawFormXObject(containerForm, 0, 0, apperanceWidth, appearanceHeight);
	}
}
