/*
 * Represents a form field's widget annotation and keeps its look and behaviour in the annotation's
 * ViewProcess dictionary. Border colour and rotation live in the /MK sub-dictionary and border
 * width in /BS. Font and text colour live in the /DA string, which OpenActivity writes through
 * BuildDefaultAppearance and which TextColor and InitAppearance parse back. Most setters rewrite
 * these entries and then call CreateNormalAppearance, so the drawn appearance follows each change,
 * and DrawBackground and DrawBorder emit content for that appearance. Focus and Blur actions are
 * cached in fields and mirrored into /AA; InitActions loads them from /AA when the widget wraps an
 * existing dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// A widget is linked to at most one PdfField through Field, and PdfFieldWidgetCollection sets
	/// that link when the widget is added to a field.
	/// </summary>
	public class PdfFieldWidget : PdfAnnotation
	{
		private PdfField _field;
		/// <summary>
		/// These are cached copies of the focus (/Fo) and blur (/Bl) additional actions; the Focus
		/// and Blur setters write them back into /AA.
		/// </summary>
		private PdfAction _fo;
		private PdfAction _bl;
		/// <summary>
		/// Font named in /DA, filled by InitAppearance or the Font setter; it is passed with
		/// TextColor whenever /DA is rebuilt.
		/// </summary>
		private PdfFont _font;
		protected PdfFont appearanceFont;

		/// <summary>
		/// A new widget gets /Subtype Widget and a /BS entry with width 1, which agrees with the
		/// default of 1 that BorderWidth returns when /W is absent.
		/// </summary>
		internal PdfFieldWidget()
		{
			ViewProcess[PdfNames.Subtype] = PdfNames.Widget;
			PdfCosDictionary bs = new PdfCosDictionary();

			bs[PdfNames.S] = PdfNames.S;
			bs[PdfNames.W] = new PdfCosNumber(1);

			ViewProcess[PdfNames.BS] = bs;
			annotationType = PdfAnnotationType.Widget;
		}

		/// <summary>
		/// Wraps an existing annotation dictionary and loads its /Fo and /Bl actions through
		/// InitActions.
		/// </summary>
		internal PdfFieldWidget(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			annotationType = PdfAnnotationType.Widget;
			InitActions();
		}

		public PdfField Field
		{
			get
			{
				return _field;
			}

			internal set
			{
				_field = value;
			}
		}

		public PdfAction Focus
		{
			get
			{
				return _fo;
			}

			set
			{
				_fo = value;
				// The action is recorded under /Fo in the additional-actions dictionary so it is
				// stored with the annotation.
				UpdateAdditionalActions("/Fo", _fo);
			}
		}

		public PdfAction Blur
		{
			get
			{
				return _bl;
			}

			set
			{
				_bl = value;
				UpdateAdditionalActions("/Bl", _bl);
			}
		}

		/// <summary>
		/// Reads /MK /BC, and the component count picks the colour: 1 gives gray, 3 gives RGB and 4
		/// gives CMYK, while any other count, including an empty array, gives null. RGB components
		/// are rounded to bytes, e.g. 0.5 becomes (byte)(127.5 + 0.5) = 128.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor result = null;
				PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					PdfCosArray bc = mk.GetKeyValueAsArray("/BC", null);

					if (bc != null)
					{
						double[] components = bc.ToDoubleArray();

						switch (components.Length)
						{
							case 1: result = new PdfGrayColor(components[0]); break;
							case 3: result = new PdfRgbColor((byte)(255 * components[0] + 0.5),
										(byte)(255 * components[1] + 0.5),
										(byte)(255 * components[2] + 0.5)); break;
							case 4: result = new PdfCmykColor(components[0], components[1], components[2], components[3]); break;
						}
					}
				}

				return result;
			}

			set
			{
				// Only gray, RGB and CMYK are accepted, which are the three array lengths the
				// getter can read back.
				if (value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray &&
					value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
					value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
				}

				if (value != null)
				{
					PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						ViewProcess[PdfNames.MK] = mk;
					}

					PdfCosArray bc = new PdfCosArray(value.Components);
					mk[PdfNames.BC] = bc;
				}
				else
				{
					// Null clears /BC and removes /MK once nothing is left in it; in both branches
					// the normal appearance is redrawn afterwards.
					PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

					if (mk != null)
					{
						mk[PdfNames.BC] = null;

						if (mk.Count == 0)
						{
							ViewProcess[PdfNames.MK] = null;
						}
					}
				}

				CreateNormalAppearance();
			}
		}

		public double BorderWidth
		{
			get
			{
				// Defaults to 1 when /BS or its /W entry is missing.
				double result = 1;
				PdfCosDictionary bs = ViewProcess[PdfNames.BS] as PdfCosDictionary;

				if (bs != null)
				{
					result = bs.GetKeyValueAsNumber("/W", 1);
				}

				return result;
			}

			set
			{
				// Negative widths throw. Zero is allowed and makes DrawBorder skip the border.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// The dictionary is written and the appearance redrawn only when the value
				// changes; a missing /BS is created with its /S entry first.
				if (value != this.BorderWidth)
				{
					PdfCosDictionary bs = ViewProcess[PdfNames.BS] as PdfCosDictionary;

					if (bs == null)
					{
						bs = new PdfCosDictionary();
						ViewProcess[PdfNames.BS] = bs;
						bs[PdfNames.S] = PdfNames.S;
					}

					bs[PdfNames.W] = new PdfCosNumber(value);
					CreateNormalAppearance();
				}
			}
		}

		public PdfColor BackgroundColor
		{
			get
			{
				PdfColor result = null;
				PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					PdfCosArray bg = mk.GetKeyValueAsArray("/BG", null);

					if (bg != null)
					{
						double[] components = bg.ToDoubleArray();

						switch (components.Length)
						{
							case 1: result = new PdfGrayColor(components[0]); break;
							case 3: result = new PdfRgbColor((byte)(255 * components[0] + 0.5),
										(byte)(255 * components[1] + 0.5),
										(byte)(255 * components[2] + 0.5)); break;
							case 4: result = new PdfCmykColor(components[0], components[1], components[2], components[3]); break;
						}
					}
				}

				return result;
			}

			set
			{
				if (value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray &&
					value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
					value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new ArgumentOutOfRangeException("BackgroundColor", "BackgroundColor must be Gray, RGB or CMYK.");
				}

				if (value != null)
				{
					PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						ViewProcess[PdfNames.MK] = mk;
					}

					PdfCosArray bg = new PdfCosArray(value.Components);
					mk[PdfNames.BG] = bg;
				}
				else
				{
					PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

					if (mk != null)
					{
						mk[PdfNames.BG] = null;

						if (mk.Count == 0)
						{
							ViewProcess[PdfNames.MK] = null;
						}
					}
				}

				CreateNormalAppearance();
			}
		}

		public PdfColor TextColor
		{
			get
			{
				PdfColor result = null;
				// Scans the /DA tokens from the end, so the last colour operator in the string
				// wins, and the loop stops at the first operator that yields a colour. For
				// example, "/Helv 12 Tf 0 0 1 rg" reads b=1, g=0 and r=0 backwards and gives RGB
				// (0,0,255).
				string da = MethodAttribute.GetDefaultAppearance(ViewProcess);

				if (da != "")
				{
					string[] colorTokens = da.Split(new char[] { ' ', '\n', '\r' },
						StringSplitOptions.RemoveEmptyEntries);

				for (int i = (colorTokens.Length - 1); i >= 0; i--)
				{
					string colorTokenValue = colorTokens[i];
					if (colorTokenValue == "g")
					{
						result = new PdfGrayColor(Double.Parse(colorTokens[i - 1],
							NumberStyles.Float, CultureInfo.InvariantCulture));
					}
					else if (colorTokenValue == "rg")
					{
						double b = Double.Parse(colorTokens[i - 1],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						double g = Double.Parse(colorTokens[i - 2],
						NumberStyles.Float, CultureInfo.InvariantCulture);

						double r = Double.Parse(colorTokens[i - 3],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						result = new PdfRgbColor((byte)(r * 255 + 0.5),
							(byte)(g * 255 + 0.5),
							(byte)(b * 255 + 0.5));
					}
					else if (colorTokenValue == "k")
					{
						double k = Double.Parse(colorTokens[i - 1],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						double y = Double.Parse(colorTokens[i - 2],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						double m = Double.Parse(colorTokens[i - 3],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						double c = Double.Parse(colorTokens[i - 4],
							NumberStyles.Float, CultureInfo.InvariantCulture);

						result = new PdfCmykColor(c, m, y, k);
					}
					else if (colorTokenValue == "sc")
					{
						// For sc, every numeric token before the operator is collected until a
						// non-number is met. In "/Helv 12 Tf 1 0 0 sc" the scan stops at Tf with
						// three components, which gives red; counts other than 1, 3 or 4 give no
						// colour, and the scan goes on.
						List<double> components = new List<double>();

						for (int j = (i - 1); j >= 0; j--)
						{
							double component = 0;
							if (!Double.TryParse(colorTokens[j], NumberStyles.Float, CultureInfo.InvariantCulture, out component))
										{
												break;
										}

							components.Insert(0, component);
						}

						switch (components.Count)
						{
							case 1: result = new PdfGrayColor(components[0]); break;
							case 3: result = new PdfRgbColor((byte)(components[0] * 255 + 0.5),
										(byte)(components[1] * 255 + 0.5),
										(byte)(components[2] * 255 + 0.5)); break;
							case 4: result = new PdfCmykColor(components[0], components[1], components[2], components[3]); break;
						}
					}

					if (result != null)
					{
						break;
					}
				}
				}

				return result;
			}

			set
			{
				if (value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray &&
					value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
					value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
				{
					throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
				}

				// /DA is rebuilt from the current font and the new colour, so a null colour leaves
				// no colour operator in it.
				this.OpenActivity(_font, value);
				CreateNormalAppearance();
			}
		}

		public override int Rotation
		{
			get
			{
				int result = 0;
				PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					result = mk.GetKeyValueAsInt("/R", 0);
				}

				return result;
			}

			set
			{
				// Only 0, 90, 180 and 270 are accepted. The value is stored in /MK /R, and an
				// unchanged value skips both the write and the redraw.
				if (value != 0 && value != 90 && value != 180 && value != 270)
				{
					throw new ArgumentOutOfRangeException("Rotation");
				}

				if (value != this.Rotation)
				{
					PdfCosDictionary mk = ViewProcess[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						ViewProcess[PdfNames.MK] = mk;
					}

					mk[PdfNames.R] = new PdfCosNumber(value);
					CreateNormalAppearance();
				}
			}
		}

		public PdfFont Font
		{
			get
			{
				return _font;
			}

			set
			{
				_font = value;

				// Subsetting is switched off for a TrueType font given here.
				if (_font is PdfTrueTypeFont)
				{
					(_font as PdfTrueTypeFont).Subset = false;
				}

				// TextColor is read from the old /DA before OpenActivity replaces it, so the
				// colour survives a font change.
				this.OpenActivity(_font, this.TextColor);
				CreateNormalAppearance();
			}
		}

		public PdfFont AppearanceFont
		{
			get
			{
				return appearanceFont;
			}

			set
			{
				appearanceFont = value;
			}
		}

		public PdfFieldWidgetVisibility Visibility
		{
			get
			{
				// The flags are checked in priority order Hidden, NoView, Print. Hidden wins even
				// if NoView is set, NoView without Hidden gives HiddenPrintable, Print alone gives
				// Visible, and no flag gives VisibleNonPrintable.
				PdfFieldWidgetVisibility result = PdfFieldWidgetVisibility.Visible;

				int visibility = (int)PdfFieldWidgetVisibility.Visible;

				if (this.Hidden)
				{
					visibility = (int)PdfFieldWidgetVisibility.Hidden;
				}
				else if (this.NoView)
				{
					visibility = (int)PdfFieldWidgetVisibility.HiddenPrintable;
				}
				else if (this.Print)
				{
					visibility = (int)PdfFieldWidgetVisibility.Visible;
				}
				else
				{
					visibility = (int)PdfFieldWidgetVisibility.VisibleNonPrintable;
				}

				switch (visibility)
				{
					case (int)PdfFieldWidgetVisibility.Visible: result = PdfFieldWidgetVisibility.Visible; break;
					case (int)PdfFieldWidgetVisibility.VisibleNonPrintable: result = PdfFieldWidgetVisibility.VisibleNonPrintable; break;
					case (int)PdfFieldWidgetVisibility.HiddenPrintable: result = PdfFieldWidgetVisibility.HiddenPrintable; break;
					case (int)PdfFieldWidgetVisibility.Hidden: result = PdfFieldWidgetVisibility.Hidden; break;
				}

				return result;
			}

			set
			{
				// The enum's integer value becomes the whole /F entry, which replaces any other
				// flag bits already stored there.
				ViewProcess[PdfNames.F] = new PdfCosNumber((int)value);
			}
		}

		internal int ZOrder
		{
			get
			{
				// Position among the page's widget annotations only, counted from 0, and -1 when
				// there is no page. In [Link, Widget A, Text, Widget B], widget B gives 1.
				int result = -1;

				if (page != null)
				{
					for (int i = 0; i < page.Annotations.Count; i++)
					{
						if (page.Annotations[i].Type == PdfAnnotationType.Widget)
						{
							result++;
						}

						if ((object)page.Annotations[i] == (object)this)
						{
							break;
						}
					}
				}

				return result;
			}

			set
			{
				// Negative targets are clamped to 0.
				if (value < 0)
				{
					value = 0;
				}

				if (this.ZOrder != value && page != null)
				{
					int currentZOrder = this.ZOrder;
					int moveSteps = (value - currentZOrder);
					int steps = 0;
					int zOrder = page.Annotations.IndexOf(this);

					// The walk runs from this widget towards the target. It counts every
					// annotation passed in steps but only widgets towards moveSteps, because
					// MoveAnnotation shifts by raw list positions. In [Widget A, Text, Widget B],
					// moving B to 0 passes Text (steps -1) and then A (steps -2, moveSteps 0). A
					// target past the last widget stops at the end of the list.
					if (moveSteps < 0)
					{
						for (int i = (zOrder - 1); i >= 0; i--)
						{
							steps--;
							if (page.Annotations[i].Type == PdfAnnotationType.Widget)
							{
								moveSteps++;
							}

							if (moveSteps == 0)
							{
								break;
							}
						}
					}
					else
					{
						for (int i = (zOrder + 1); i < page.Annotations.Count; i++)
						{
							steps++;
							if (page.Annotations[i].Type == PdfAnnotationType.Widget)
							{
								moveSteps--;
							}

							if (moveSteps == 0)
							{
								break;
							}
						}
					}

					page.Annotations.MoveAnnotation(this, steps);
				}
			}
		}

		/// <summary>
		/// The page is captured before base.Flatten and set back while the widget is detached from
		/// its field, then cleared. A field whose only widget is this one is removed from the
		/// page's fields; otherwise only this widget leaves the field's widget list, which goes
		/// through PdfFieldWidgetCollection.RemoveItem.
		/// </summary>
		public override void Flatten()
		{
			PdfPage currentPage = this.Page;

			base.Flatten();

			page = currentPage;
			if (this.Field.Widgets.Count == 1)
			{
				currentPage.Fields.Remove(this.Field);
			}
			else
			{
				this.Field.Widgets.Remove(this);
			}

			page = null;
		}

		internal override void InitAppearance()
		{
			base.InitAppearance();

			// Reads the font name and size around the Tf operator in /DA; for example, "/Helv 12
			// Tf 0 g" gives /Helv at size 12.
			string fontName = "";
			double fontSize = 0;
			string da = MethodAttribute.GetDefaultAppearance(ViewProcess);

			if (da != "")
			{
				string[] tokens = da.Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

				// The backward loop does not stop at a match, so with several Tf operators the
				// first one in the string is the one kept. A size that fails to parse leaves
				// fontSize at 0.
				for (int i = (tokens.Length - 1); i >= 0; i--)
				{
					if (tokens[i] == "Tf")
					{
						if ((i - 2) >= 0)
						{
							fontName = tokens[i - 2];
						}
						Double.TryParse(tokens[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
					}
				}
			}

			if (fontName != "")
			{
				// The name is resolved through the resources, where OpenActivity registers fonts
				// under /DR /Font, and the created font takes the parsed size.
				PdfCosDictionary daFont = MethodAttribute.FindFontDictionary(ViewProcess, fontName);

				if (daFont != null)
				{
					_font = PdfFont.CreateFromFontDictionary(daFont);
					if (_font != null)
					{
						_font.Size = fontSize;
					}
				}
			}
		}

		internal override void InitActions()
		{
			base.InitActions();
			// /Fo and /Bl are loaded only when /AA is a dictionary; otherwise the cached actions
			// stay null.
			PdfCosDictionary aa = ViewProcess[PdfNames.AA] as PdfCosDictionary;

			if (aa != null)
			{
				InitAdditionalAction(aa, "/Fo", ref _fo);
				InitAdditionalAction(aa, "/Bl", ref _bl);
			}
		}

		/// <summary>
		/// Produces the /DA text: font name and size followed by Tf, then a colour operator chosen
		/// by component count (g, rg or k). Numbers are written in invariant culture with up to six
		/// decimals, so size 12 with one component of 0.5 gives "&lt;name&gt; 12 Tf 0.5 g ". A null
		/// font or colour, or any other count, leaves its part empty.
		/// </summary>
		internal virtual string BuildDefaultAppearance(PdfFont font, PdfColor color)
		{
			string daFont = "";

			if (font != null)
			{
				daFont = String.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", font.FontName, font.Size);
			}

			string daColor = "";

			if (color != null)
			{
				// CopyComponents fills doubleBuffer and returns how many entries it wrote; that
				// count selects the operator.
				switch (color.CopyComponents(doubleBuffer, 0))
				{
					case 1: daColor = String.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", doubleBuffer[0]); break;
					case 3: daColor = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2]); break;
					case 4: daColor = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2], doubleBuffer[3]); break;
					default: break;
				}
			}

			return daFont + daColor;
		}

		/// <summary>
		/// Writes /DA and, when a font is given, places the font dictionary in /DR under /Font
		/// keyed by FontName, so the name written in /DA can be found again. The /Font
		/// sub-dictionary is replaced by one that holds only this font.
		/// </summary>
		internal void OpenActivity(PdfFont font, PdfColor color)
		{
			string contents = this.BuildDefaultAppearance(font, color);
			ViewProcess[PdfNames.DA] = new PdfCosString(contents);

			if (font != null)
			{
				PdfCosDictionary dr = ViewProcess[PdfNames.DR] as PdfCosDictionary;
				if (dr == null)
				{
					dr = new PdfCosDictionary();
					ViewProcess[PdfNames.DR] = dr;
				}

				PdfCosDictionary fontResource = new PdfCosDictionary();
				fontResource[font.FontName] = font.FontDictionary;
				dr[PdfNames.Font] = fontResource;
			}
		}

		internal virtual void DrawBackground(PdfAnnotationAppearance appearance)
		{
			// Fills the whole appearance box from (0,0) to (Width,Height); nothing is drawn when
			// no /BG colour is set.
			PdfColor backgroundColor = this.BackgroundColor;

			if (backgroundColor != null)
			{
				double width = appearance.Width;
				double height = appearance.Height;

				ActionSet.MoveTo(appearance.Graphics.ContentStream.InternalStream, 0, 0);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, width, 0);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, width, height);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, 0, height);
				ActionSet.CloseSubpath(appearance.Graphics.ContentStream.InternalStream);
				ActionSet.SetFillColorSpace(appearance.Graphics.ContentStream.InternalStream, backgroundColor.ColorSpace.Name);
				int components = backgroundColor.CopyComponents(doubleBuffer, 0);
				ActionSet.SetFillColor(appearance.Graphics.ContentStream.InternalStream, backgroundColor.ColorSpace, doubleBuffer, 0, components);
				ActionSet.FillNonZero(appearance.Graphics.ContentStream.InternalStream);
			}
		}

		internal virtual double[] DrawBorder(PdfAnnotationAppearance appearance, bool state)
		{
			PdfColor borderColor = this.BorderColor;
			double borderWidth = this.BorderWidth;
			double bboxLowerX = 0, bboxLowerY = 0, bboxUpperX = 0, bboxUpperY = 0;

			// The rectangle is inset by half the border width so the stroke stays inside the box;
			// for example, width 2 on a 100x20 box strokes from (1,1) to (99,19).
			if (borderColor != null && borderWidth > 0)
			{
				double width = appearance.Width;
				double height = appearance.Height;

				ActionSet.MoveTo(appearance.Graphics.ContentStream.InternalStream, borderWidth / 2, borderWidth / 2);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, width - borderWidth / 2, borderWidth / 2);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, width - borderWidth / 2, height - borderWidth / 2);
				ActionSet.LineTo(appearance.Graphics.ContentStream.InternalStream, borderWidth / 2, height - borderWidth / 2);
				ActionSet.CloseSubpath(appearance.Graphics.ContentStream.InternalStream);
				ActionSet.SetStrokeColorSpace(appearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace.Name);
				int components = borderColor.CopyComponents(doubleBuffer, 0);
				ActionSet.SetStrokeColor(appearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace, doubleBuffer, 0, components);
				ActionSet.SetLineWidth(appearance.Graphics.ContentStream.InternalStream, borderWidth);
				ActionSet.Stroke(appearance.Graphics.ContentStream.InternalStream);
				bboxUpperY = bboxUpperX = bboxLowerY = bboxLowerX = borderWidth;
			}

			// Returns the margin to keep clear on each side (lower x, lower y, upper x, upper y).
			// All four equal the border width when a border was drawn, and all are 0 when there is
			// no colour or the width is 0.
			return new double[] { bboxLowerX, bboxLowerY, bboxUpperX, bboxUpperY };
		}
	}
}
