namespace Mivoza.Pdf.Forms;
using Mivoza.Pdf;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

/// <summary>
/// PdfRadioButtonWidget
/// </summary>
public class PdfRadioButtonWidget : PdfCheckWidget
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfRadioButtonWidget"/> class.
	/// </summary>
	public PdfRadioButtonWidget()
	{
		ViewProcess[PdfNames.Type] = PdfNames.Annot;
		ViewProcess[PdfNames.Subtype] = PdfNames.Widget;
		ViewProcess[PdfNames.H] = PdfNames.I;
		ViewProcess[PdfNames.AS] = PdfNames.Off;
		ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
		ViewProcess[PdfNames.F] = new PdfCosNumber(4);

		// create minimal appearance dictionary to have possible 
		// access to appearance states
		PdfCosDictionary normalStates = new PdfCosDictionary();
		normalStates[PdfNames.Yes] = PdfCosNull.OpenActivity;

		PdfCosDictionary appearance = new PdfCosDictionary();
		appearance[PdfNames.N] = normalStates;
		ViewProcess[PdfNames.AP] = appearance;

		this.Font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, 1);
		this.TextColor = new PdfRgbColor(0, 0, 0);

		// create states for Normal appearance
		this.CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
		// Both states start at 1 by 1, which matches the default Rect of 0,0,1,1 written above.
		this.UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
	}

	/// <summary>
	/// Wraps a dictionary read from a document and applies none of the defaults set by the public
	/// constructor.
	/// </summary>
	internal PdfRadioButtonWidget(PdfCosDictionary widgetDictionary)
		: base(widgetDictionary)
	{
	}

	internal override void DrawBackground(PdfAnnotationAppearance widgetAppearance)
	{
		var backgroundColor = BackgroundColor;

		// A null BackgroundColor means no fill at all; otherwise the shape covers the whole
		// appearance from 0,0 to Width,Height.
		if (backgroundColor != null)
		{
			PdfBrush brush = new PdfBrush(backgroundColor);
			if (CheckStyle == PdfCheckStyle.Circle)
			{
				widgetAppearance.Graphics.DrawEllipse(brush, 0, 0, widgetAppearance.Width, widgetAppearance.Height);
			}
			else
			{
				widgetAppearance.Graphics.DrawRectangle(brush, 0, 0, widgetAppearance.Width, widgetAppearance.Height);
			}
		}
	}

	internal override double[] DrawBorder(PdfAnnotationAppearance widgetAppearance, bool checkedState)
	{
		var borderColor = BorderColor;
		double borderWidth = BorderWidth;

		// Width and color fill each other in: a zero width with a color becomes 1, and a nonzero
		// width without a color is drawn in black. Zero width with no color draws nothing.
		if (borderWidth == 0)
		{
			if (borderColor != null)
			{
				borderWidth = 1;
			}
		}

		if ((borderWidth != 0) && (borderColor == null))
		{
			borderColor = new PdfRgbColor(0, 0, 0);
		}

		double leftInset = 0;
		double topInset = 0;
		double rightInset = 0;
		double bottomInset = 0;

		if (borderColor != null)
		{
			PdfPen pen = new PdfPen(borderColor, borderWidth);
			if (CheckStyle == PdfCheckStyle.Circle)
			{
				// The stroke is centred on the path, so the shape is offset by half the width and
				// shrunk by the full width to stay inside: width 2 on a 20 by 20 appearance
				// strokes from 0 to 20.
				widgetAppearance.Graphics.DrawEllipse(pen, borderWidth / 2, borderWidth / 2, widgetAppearance.Width - borderWidth,
					widgetAppearance.Height - borderWidth);
			}
			else
			{
				widgetAppearance.Graphics.DrawRectangle(pen, borderWidth / 2, borderWidth / 2, widgetAppearance.Width - borderWidth,
					widgetAppearance.Height - borderWidth);
			}

			bottomInset = topInset = rightInset = leftInset = borderWidth;

		}

		// Order is left, top, right, bottom, and all four are zero when no border was drawn.
		return new double[] { leftInset, topInset, rightInset, bottomInset };
	}
}
