/*
 * Builds the normal appearance stream of a text form field's widget, covering background, border,
 * clipping, comb dividers and the field text in its font and alignment. Align reads the
 * justification from the widget or the nearest ancestor that defines it, and changing it rebuilds
 * the appearance. CreateNormalAppearance also records the field font in the default resources and
 * default appearance string. It picks an appearance font that can encode the text, auto-sizes the
 * font when its size is 0, and writes the text as PDF text operators, either line by line or one
 * character per comb cell.
 */
using System.Collections.Generic;
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    public class PdfTextBoxWidget : PdfFieldWidget
	{
		public PdfTextBoxWidget()
		{
		}

		internal PdfTextBoxWidget(PdfCosDictionary cosDictionary)
			: base(cosDictionary)
		{
		}

		internal PdfTextBoxField TextBoxField
		{
			get
			{
				return Field as PdfTextBoxField;
			}
		}

		public PdfStringHorizontalAlign Align
		{
			get
			{
				// The justification value is inherited: when the widget has no Q entry, each
				// ancestor up the Parent chain is tried, and 0 is used when none defines it.
				PdfCosDictionary parent = ViewProcess[PdfNames.Parent] as PdfCosDictionary;

				int align = ViewProcess.GetKeyValueAsInt(PdfNames.Q, -1);

				while ((align == -1 && (parent != null)))
				{
					align = parent.GetKeyValueAsInt(PdfNames.Q, -1);

					parent = parent[PdfNames.Parent] as PdfCosDictionary;
				}

				if (align == -1)
				{
					align = 0;
				}

				return (PdfStringHorizontalAlign)align;
			}

			set
			{
				// Changing the value rebuilds the appearance immediately, so the stream always
				// reflects the current alignment; setting the same value does nothing.
				if (value != Align)
				{
					ViewProcess[PdfNames.Q] = new PdfCosNumber((int)value);
					CreateNormalAppearance();
				}
			}
		}

		internal override void CreateNormalAppearance()
		{
			// An empty widget rectangle leaves the existing appearance unchanged.
			if (Rectangle.IsEmpty)
			{
				return;
			}

			PdfStandardRectangle rect = Rectangle;

			int rotation = Rotation;

			double width = rect.Width;
			double height = rect.Height;

			// A quarter turn swaps the sides, so the appearance is built in the widget's rotated
			// orientation.
			if ((rotation == 90) || (rotation == 270) || (rotation == -90) || (rotation == -270))
			{
				double tmp = width;

				width = height;
				height = tmp;
			}

			NormalAppearance = new PdfAnnotationAppearance(width, height);
			NormalAppearance.Graphics.Reset();

			PdfCosArray matrix = UncheckActivator();

			appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

			DrawBackground(appearance);

			double[] borderWidth = DrawBorder(appearance, false);

			// Clips all later drawing to the area inside the border widths, given in left, bottom,
			// right, top order.
			ActionSet.AddRectangle(appearance.Graphics.ContentStream.InternalStream, borderWidth[0], borderWidth[1], width - borderWidth[0] - borderWidth[2], height - borderWidth[1] - borderWidth[3], 0);

			ActionSet.ClipNonZero(appearance.Graphics.ContentStream.InternalStream);

			#region Comb Field

			double cellWidth = 0;

			if (TextBoxField.Comb)
			{
				// Each of MaxLength cells gets an equal share; for example, width 100 with
				// MaxLength 5 gives 20-point cells.
				cellWidth = width / TextBoxField.MaxLength;

				if ((TextBoxField.FieldDictionary["/XFld"] != null) && (borderWidth[0] > 0))
				{
					PdfPen borderPen = new PdfPen(BorderColor, 1);

					for (int i = 1; i < TextBoxField.MaxLength; i++)
					{
						appearance.Graphics.DrawLine(borderPen, i * cellWidth, 0, i * cellWidth, height);
					}
				}
			}

			#endregion			

			// Without a font, the appearance keeps only the background, border and comb lines.
			if (Font == null)
			{
				return;
			}

			#region AcroForm DefaultResources

			PdfCosDictionary resources = ViewProcess[PdfNames.DR] as PdfCosDictionary;

			if (resources == null)
			{
				resources = new PdfCosDictionary();

				ViewProcess[PdfNames.DR] = resources;
			}

			// A new font dictionary replaces any existing one, so the default resources list only
			// the current field font.
			PdfCosDictionary fonts = new PdfCosDictionary();

			resources[PdfNames.Font] = fonts;

			fonts[Font.FontName] = Font.FontDictionary;

			string fontInfo = BuildDefaultAppearance(Font, TextColor);

			ViewProcess[PdfNames.DA] = new PdfCosString(fontInfo);

			#endregion
			#region Appearance Font

			string text = (TextBoxField.Text ?? "");

			PdfFont appFont = appearanceFont;

			if (appFont == null)
			{
				appFont = Font;

				PdfTrueTypeFont tfont = appFont as PdfTrueTypeFont;

				if (tfont != null)
				{
					bool differentSymbolSets = false;

					// A character above 0xFF, or text the font's encoding cannot represent,
					// switches to an embedded font built from the used characters.
					for (int i = 0; i < text.Length; i++)
					{
						if (text[i] > 0xFF)
						{
							differentSymbolSets = true;

							break;
						}
					}

					if ((differentSymbolSets) || (!tfont.Encoding.CanEncode(text)))
					{
						appFont = tfont.CreateEmbeddedFont();

						appFont.AddUsedCharacters(text);
					}
				}
			}
			else
			{
				appFont.AddUsedCharacters(text);
			}

			#endregion

			PdfCosDictionary resourcesAppear = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

			if (resourcesAppear == null)
			{
				resourcesAppear = new PdfCosDictionary();
				appearance.ContentStreamContainer[PdfNames.Resources] = resourcesAppear;
			}

			PdfCosDictionary fontAppear = resourcesAppear[PdfNames.Font] as PdfCosDictionary;
				
			if (fontAppear == null)
			{
				fontAppear = new PdfCosDictionary();
				resourcesAppear[PdfNames.Font] = fontAppear;
			}

			fontAppear[appFont.FontName] = appFont.FontDictionary;

			PdfCosArray pdfText = new PdfCosArray();

			pdfText.Add(PdfNames.PDF);
			pdfText.Add(PdfNames.Text);
			pdfText.Add(PdfNames.ImageC);
			pdfText.Add(PdfNames.ImageB);
			pdfText.Add(PdfNames.ImageI);

			resourcesAppear[PdfNames.ProcSet] = pdfText;

			// Opens the marked content section and the text object that are closed at the end.
			PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");				

			string apperanceFontInfo = BuildDefaultAppearance(appFont, TextColor);

			#region Font AutoSize

			bool fontSizeAutoDefine = (Font.Size == 0);					

			// A size of 0 means auto size: start at 10 points, and for single-line, non-empty text
			// scale to the inner width, keep at least 4, then shrink to 80% of the height if the
			// glyph box would not fit. Example: width 104 and text 200 wide at size 10 give size
			// 5.
			if (fontSizeAutoDefine)
			{
				appFont.Size = 10;				

				if (!TextBoxField.Multiline)
				{
					if (text != "")
					{
						double textWidth = appFont.GetTextWidth(text);

						double scaleWidth = (width - 4) / textWidth;		

						appFont.Size *= scaleWidth;

						if (appFont.Size < 4)
						{
							appFont.Size = 4;
						}

						double textHeight = (appFont.Metrics.BoundingBox.URY - appFont.Metrics.BoundingBox.LLY) * appFont.Size / 1000;

						if (textHeight >= height)
						{
							appFont.Size *= (0.8 * height) / textHeight;
						}
					}
				}								

				apperanceFontInfo = BuildDefaultAppearance(appFont, TextColor);
			}
			
			#endregion

			PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, apperanceFontInfo);				
				
			PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

			// An XFA entry in the form changes the top offset of the first multiline line to use
			// the font ascent.
			bool acroformXfa = (Field.Form != null) ? (Field.Form.AcroForm[PdfNames.XFA] != null) : false;

			List<string> lines = null;

			double topOffset = 0;

			double linespace = 1.2f;
			
			if (TextBoxField.Multiline)
			{
				PdfStringLayoutOptions opts = new PdfStringLayoutOptions();

				opts.Width = width - 4;
				opts.ForceLongWordsWrap = true;

				lines = PackageSite.SplitLines(text, appFont, opts);	

				if (!acroformXfa)
				{
					// The first baseline sits one line height, 1.2 times the font size, below the
					// top less 2 points. Single-line text is centered vertically using the ascent.
					topOffset = height - 2 - appFont.Size * (float)linespace;				
				}
				else
				{
					topOffset = height - 1 - appFont.Ascent;
				}				
				
			}
			else
			{
				lines = new List<string>();

				lines.Add(text);	
				
				topOffset = (height - appFont.Ascent) / 2;							
			}

			if (topOffset < 0)
			{
				topOffset = 1;
			}
			
			double _topOffset = topOffset;

			double offsetX = borderWidth[0] * 2;

			double offsetY = 0;

			if (!TextBoxField.Comb)
			{				
				for (int i = 0; i < lines.Count; i++)
				{
					switch (Align)
					{
						case PdfStringHorizontalAlign.Left:
						case PdfStringHorizontalAlign.Justified:
							offsetX = Math.Max(borderWidth[0] * 2, 2);
							break;
						case PdfStringHorizontalAlign.Center:
							offsetX = (width - appFont.GetTextWidth(lines[i])) / 2;
							break;
						case PdfStringHorizontalAlign.Right:
							offsetX = width - (borderWidth[2] + 2) - appFont.GetTextWidth(lines[i]);
							break;
					}

					// Td moves relative to the previous line start, so the previous X is
					// subtracted and each later line steps down by one line height.
					PluginSite.WriteReals(appearance.Graphics.ContentStream.InternalStream, new double[] { offsetX - offsetY, _topOffset });

					PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

					byte[] convertedText = appFont.EncodeText(lines[i].TrimEnd('\x0D', '\x0A'));

					appearance.Graphics.ContentStream.InternalStream.Write(convertedText, 0, convertedText.Length);

					PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

					offsetY = offsetX;
					_topOffset = -appFont.Size * (float)linespace;
				}
			}
			else
			{
				// Center alignment has no case here and keeps the start cell at 0; Right moves the
				// text to the last cells.
				int insertPos = 0;

				switch (Align)
				{
					case PdfStringHorizontalAlign.Left:
						insertPos = 0;
						break;
					case PdfStringHorizontalAlign.Right:
						insertPos = TextBoxField.MaxLength - text.Length;
						break;
				}

				double prevCharPos = 0;

				for (int i = 0; i < text.Length; i++)
				{
					string chars = TextBoxField.Text.Substring(i, 1);

					double charWidth = appFont.GetTextWidth(chars);

					// Each character is centered in its cell; with 20-point cells, an 8-wide
					// character at cell 0 sits at 6. The offset is relative to the previous
					// character, and only the first Td moves vertically.
					double currCharPos = (insertPos + i) * cellWidth + (cellWidth - charWidth) / 2;

					double offset = currCharPos - prevCharPos;

					PluginSite.WriteReals(appearance.Graphics.ContentStream.InternalStream, new double[] { offset, _topOffset });

					PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

					byte[] convertedText = appFont.EncodeText(text.Substring(i, 1));

					appearance.Graphics.ContentStream.InternalStream.Write(convertedText, 0, convertedText.Length);

					PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

					prevCharPos = currCharPos;
					_topOffset = 0;
				}
			}

			#region Font AutoSize Release

			if (fontSizeAutoDefine)
			{
				// Returning the field font to size 0 keeps auto sizing on for the next rebuild; a
				// separately embedded appearance font keeps its computed size.
				if (Font == appFont)
				{
					Font.Size = 0;
				}
			}
			
			#endregion

			PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");

			appearance.Graphics.CompressAndClose();
		}
	}
}
