/*
 * A polyline markup annotation that keeps its vertices, colors and border width in its underlying
 * dictionary (ViewProcess) and rebuilds a Form XObject normal appearance from them when its
 * setters run. Points converts between page-visual and standard coordinates through ServerProvider
 * and, when it stores points, recomputes Rect around them. CreateNormalAppearance then reads Rect,
 * Rotation, Opacity, both colors, LineWidth and Vertices to write the drawing operators. Points
 * can only be set once the annotation belongs to a Page, and VisualRectangle cannot be set at all.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a Polyline annotation in a PDF document.
	/// </summary>
	public class PdfPolylineAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the PdfPolylineAnnotation class.
		/// </summary>
		public PdfPolylineAnnotation()
		{
			// A new annotation starts with a placeholder 1x1 Rect at the origin and an RGB line
			// color of 1,0,0 (red). It gets an appearance right away; with no Vertices that
			// appearance holds only color and width operators.
			ViewProcess[PdfNames.Subtype] = PdfNames.PolyLine;
			ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });

			this.annotationType = PdfAnnotationType.Polyline;
			this.CreateNormalAppearance();
		}

		/// <summary>
		/// Wraps an existing dictionary; this constructor does not rebuild the appearance, so the
		/// stored AP stays until a setter runs.
		/// </summary>
		internal PdfPolylineAnnotation(PdfCosDictionary propStoreID)
			: base(propStoreID)
		{
			this.annotationType = PdfAnnotationType.Polyline;
		}

		/// <summary>
		/// Gets or sets the polyline's vertices.
		/// </summary>
		public PdfPoint[] Points
		{
			get
			{
				PdfPoint[] points = null;

				PdfCosArray vertices = ViewProcess[PdfNames.Vertices] as PdfCosArray;
				if (vertices != null)
				{
					if (vertices.Length > 0)
					{
						// Two numbers make one point, so an odd trailing number is dropped: 5
						// numbers give 2 points. A missing or empty Vertices array returns null,
						// not an empty array.
						points = new PdfPoint[vertices.Length / 2];

						for (int i = 0; i < points.Length; i++)
						{
							double x = vertices.GetElementAsNumber(2 * i);
							double y = vertices.GetElementAsNumber(2 * i + 1);

							// Without a page there is nothing to convert against, so the raw
							// standard coordinates are returned.
							if (this.Page != null)
							{
								points[i] = ServerProvider.ConvertStandardPointToVisualPoint(new PdfPoint(x, y), Page);
							}
							else
							{
								points[i] = new PdfPoint(x, y);
							}
						}
					}
				}

				return points;
			}
			set
			{
				// The visual-to-standard conversion below needs the page, so setting without one
				// is rejected.
				if (Page == null)
				{
					throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
				}
				if (value == null)
				{
					// Clearing removes Vertices but returns before Rect or the appearance are
					// touched, so the old drawing stays.
					ViewProcess[PdfNames.Vertices] = null;
					return;
				}

				// Sentinel bounds: coordinates outside plus or minus 999999 would not move the
				// bounds.
				double minX = 999999;
				double minY = 999999;
				double maxX = (0 - minX);
				double maxY = (0 - minY);
				bool pointAdded = false;

				// The new array replaces Vertices before it is filled; null entries in value are
				// skipped, not stored.
				PdfCosArray vertices = new PdfCosArray();
				ViewProcess[PdfNames.Vertices] = vertices;

				for (int i = 0; i < value.Length; i++)
				{
					if (value[i] != null)
					{
						PdfPoint point = ServerProvider.ConvertVisualPointToStandardPoint(value[i], Page);

						vertices.Add(new PdfCosNumber(point.X));
						vertices.Add(new PdfCosNumber(point.Y));

						if (point.X < minX) minX = point.X;
						if (point.X > maxX) maxX = point.X;

						if (point.Y < minY) minY = point.Y;
						if (point.Y > maxY) maxY = point.Y;

						pointAdded = true;
					}
				}

				// If every entry was null, Rect keeps its previous value. Example: points
				// (100,200) and (150,260) give Rect [75,175,175,285].
				if (pointAdded)
				{
					ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { minX - 25, minY - 25, maxX + 25, maxY + 25 });
				}

				this.CreateNormalAppearance();
			}
		}


		/// <summary>
		/// Gets or sets the visual rect in which the annotation resides. This value cannot be set for PolyLine / Polygon annotations, use the Points property instead.
		/// </summary>
		public override PdfVisualRectangle VisualRectangle
		{
			// The rectangle is derived from Points, so only reading is allowed; the setter always
			// throws.
			get
			{
				return base.VisualRectangle;
			}

			set
			{
				throw new InvalidOperationException(
					"VisualRectangle property cannot be set for polyline / polygon annotations, use the Points property instead.");
			}
		}

		/// <summary>
		/// Gets or sets the interior color of the Polyline / Polygon.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">InteriorColor must be Gray, RGB or CMYK.</exception>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor interiorColor = null;

				PdfCosArray icArray = this.ViewProcess[PdfNames.IC] as PdfCosArray;
				if (icArray != null)
				{
					double[] iCompo = icArray.ToDoubleArray();

					// The component count selects the color space: 1 gray, 3 RGB, 4 CMYK; any
					// other count returns null.
					switch (iCompo.Length)
					{
						case 1:
							{
								interiorColor = new PdfGrayColor(iCompo[0]);
								break;
							}
						case 3:
							{
								// RGB components in 0..1 are scaled to bytes with rounding: 0.5
								// gives 127.5 + 0.5 = 128.
								interiorColor = new PdfRgbColor(
									(byte)((double)(255) * iCompo[0] + 0.5),
									(byte)((double)(255) * iCompo[1] + 0.5),
									(byte)((double)(255) * iCompo[2] + 0.5));

								break;
							}
						case 4:
							{
								interiorColor = new PdfCmykColor(iCompo[0], iCompo[1], iCompo[2], iCompo[3]);
								break;
							}
					}
				}

				return interiorColor;
			}
			set
			{
				// When the != comparison with the current color reports no change, nothing is
				// written and the appearance is not rebuilt.
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) && (value.ColorSpace.Type != PdfColorSpaceType.Rgb) && (value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
						{
							throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}

						double[] elements = value.Components;
						this.ViewProcess[PdfNames.IC] = new PdfCosArray(elements);
					}
					else
					{
						this.ViewProcess[PdfNames.IC] = null;
					}

					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the Polyline / Polygon line / border.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">LineColor must be Gray, RGB or CMYK.</exception>
		public PdfColor LineColor
		{
			get
			{
				PdfColor lineColor = null;

				PdfCosArray cArray = this.ViewProcess[PdfNames.C] as PdfCosArray;
				if (cArray != null)
				{
					double[] cCompo = cArray.ToDoubleArray();

					switch (cCompo.Length)
					{
						case 1:
							{
								lineColor = new PdfGrayColor(cCompo[0]);
								break;
							}
						case 3:
							{
								lineColor = new PdfRgbColor(
									(byte)(255.0 * cCompo[0] + 0.5),
									(byte)(255.0 * cCompo[1] + 0.5),
									(byte)(255.0 * cCompo[2] + 0.5));

								break;
							}
						case 4:
							{
								lineColor = new PdfCmykColor(cCompo[0], cCompo[1], cCompo[2], cCompo[3]);
								break;
							}
					}
				}

				return lineColor;
			}
			set
			{
				// Unlike InteriorColor, this setter stores the value and rebuilds the appearance
				// even when the color is unchanged.
				if (value != null)
				{
					if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) && (value.ColorSpace.Type != PdfColorSpaceType.Rgb) && (value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
					{
						throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
					}

					double[] elements = value.Components;
					this.ViewProcess[PdfNames.C] = new PdfCosArray(elements);
				}
				else
				{
					this.ViewProcess[PdfNames.C] = null;
				}

				this.CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the width of the Polyline / Polygon line / border. Set to Zero to draw no line.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Argument LineWidth cannot be less than zero.</exception>
		public double LineWidth
		{
			get
			{
				// Defaults to 1.0 when there is no BS dictionary or it has no W entry.
				double width = 1.0;

				PdfCosDictionary bsDictionary = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;
				if (bsDictionary != null)
				{
					width = bsDictionary.GetKeyValueAsNumber("/W", 1.0);
				}

				return width;
			}
			set
			{
				// Zero is accepted and makes the appearance skip both the width operator and the
				// stroke.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("LineWidth");
				}

				if (value != this.LineWidth)
				{
					PdfCosDictionary bsDictionary = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;

					if (bsDictionary == null)
					{
						// A new border style dictionary gets style S (solid) before the width is
						// stored.
						bsDictionary = new PdfCosDictionary();

						this.ViewProcess[PdfNames.BS] = bsDictionary;
						bsDictionary[PdfNames.S] = PdfNames.S;
					}

					bsDictionary[PdfNames.W] = new PdfCosNumber(value);

					this.CreateNormalAppearance();
				}
			}
		}

		internal override void CreateNormalAppearance()
		{
			// Builds a fresh Form XObject each time; the annotation's appearance is replaced,
			// never edited in place.
			PdfCosStream xObjectStream = new PdfCosStream();
			xObjectStream[PdfNames.Type] = PdfNames.XObject;
			xObjectStream[PdfNames.Subtype] = PdfNames.Form;
			xObjectStream[PdfNames.FormType] = new PdfCosNumber(1);
			PdfCosArray formProSet = new PdfCosArray();
			formProSet.Add(PdfNames.PDF);
			PdfCosDictionary xObjectResources = new PdfCosDictionary();
			xObjectResources[PdfNames.ProcSet] = formProSet;

			string extGStateName = "";

			// Opacity in [0,1) adds an ExtGState resource named Opacity with stroke and fill
			// alpha, and the stream begins with "/Opacity gs". At 1 or below 0 no state is added
			// and the prefix stays empty.
			if (Opacity >= 0 && Opacity < 1)
			{
				PdfCosDictionaryContainer extGStateMember = new PdfCosDictionaryContainer();
				extGStateMember[PdfNames.Type] = PdfNames.ExtGState;
				extGStateMember[PdfNames.CA] = new PdfCosNumber(Opacity);
				extGStateMember[PdfNames.ca] = new PdfCosNumber(Opacity);

				PdfCosDictionary extGState = new PdfCosDictionary();
				extGState["/Opacity"] = extGStateMember;

				xObjectResources[PdfNames.ExtGState] = extGState;

				extGStateName = "/Opacity gs\r\n";
			}

			xObjectStream[PdfNames.Resources] = xObjectResources;

			xObjectStream.InternalStream = new PdfBlockStream();
			PluginSite.WriteString(xObjectStream.InternalStream, extGStateName);

			PdfStandardRectangle visPdfRect = Rectangle;

			double width = visPdfRect.Width;
			double height = visPdfRect.Height;
			int rotation = Rotation;

			// For quarter-turn rotations width and height swap and the content is scaled back.
			// Example: a 100x50 Rect at 90 degrees gives width 50, height 100, scaleX 2, scaleY
			// 0.5, so the matrix written is 0.5 0 0 2 0 0.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = visPdfRect.Height;
				height = visPdfRect.Width;

				double scaleX = visPdfRect.Width / width;
				double scaleY = visPdfRect.Height / height;

				PluginSite.WriteReals(xObjectStream.InternalStream, new double[] { scaleY, 0, 0, scaleX });
				PluginSite.WriteString(xObjectStream.InternalStream, "0 0 cm\n");
			}

			// BBox uses the possibly swapped size, and Matrix comes from ActionSet for the same
			// rotation.
			double[] bBox = { 0, 0, width, height };
			xObjectStream[PdfNames.BBox] = new PdfCosArray(bBox);

			double[] matrix = ActionSet.GetRotationMatrix(bBox, rotation);
			xObjectStream[PdfNames.Matrix] = new PdfCosArray(matrix);

			double lineWidth = LineWidth;

			// Paint operator table: index 0 paints nothing, 1 fills (f), 2 strokes (S), 3 fills
			// and strokes (B).
			string[] lineActions = { "", "f", "S", "B" };

			int lineActionIndex = 0;

			// A stroke adds 2 only with both a line color and a positive width; an interior color
			// adds 1 below.
			if (LineColor != null && lineWidth > 0)
			{
				// doubleBuffer is reused for the line and interior colors; CopyComponents reports
				// how many slots it filled.
				int iLength = LineColor.CopyComponents(doubleBuffer, 0);

				// The flag tells WriteDeviceColor this is the stroke color; the interior color
				// below passes false for fill.
				PluginSite.WriteDeviceColor(xObjectStream.InternalStream, doubleBuffer, 0, iLength, true);

				lineActionIndex = 2;
			}

			if (InteriorColor != null)
			{
				int iLength = InteriorColor.CopyComponents(doubleBuffer, 0);

				PluginSite.WriteDeviceColor(xObjectStream.InternalStream, doubleBuffer, 0, iLength, false);

				lineActionIndex++;
			}

			if (lineWidth > 0)
			{
				PluginSite.WriteReals(xObjectStream.InternalStream, new double[] { lineWidth });
				PluginSite.WriteString(xObjectStream.InternalStream, "w\n");
			}

			PdfCosArray vertices = ViewProcess[PdfNames.Vertices] as PdfCosArray;
			if (vertices != null)
			{
				if (vertices.Length > 0)
				{
					double[] pointsArray = vertices.ToDoubleArray();

					if (pointsArray.Length > 1)
					{
						// Vertices are made relative to Rect's lower-left corner to fit the form's
						// space: vertex (100,200) with LLX 75 and LLY 175 becomes (25,25).
						double x = pointsArray[0] - visPdfRect.LLX;
						double y = pointsArray[1] - visPdfRect.LLY;

						PluginSite.WriteReals(xObjectStream.InternalStream, new double[] { x, y });
						PluginSite.WriteString(xObjectStream.InternalStream, "m\n");
					}

					// Each further pair after the first becomes a lineto from the previous point.
					for (int i = 2; i < pointsArray.Length; i += 2)
					{
						double x = pointsArray[i] - visPdfRect.LLX;
						double y = pointsArray[i + 1] - visPdfRect.LLY;

						PluginSite.WriteReals(xObjectStream.InternalStream, new double[] { x, y });
						PluginSite.WriteString(xObjectStream.InternalStream, "l\n");
					}

					// The path is painted only with at least two points (4 numbers); a closing h
					// is written only when annotationType is Polygon. Index 0 writes just a
					// newline, leaving the path unpainted.
					if (pointsArray.Length > 3)
					{
						if (this.annotationType == PdfAnnotationType.Polygon)
						{
							PluginSite.WriteString(xObjectStream.InternalStream, "h ");
						}

						PluginSite.WriteString(xObjectStream.InternalStream, lineActions[lineActionIndex] + "\n");
					}
				}
			}

			// The content is Flate-compressed, and Filter is set so readers decode it.
			xObjectStream.InternalStream = LineType.FlateEncode(xObjectStream.InternalStream);
			xObjectStream[PdfNames.Filter] = PdfNames.FlateDecode;

			// AP is replaced by a dictionary holding only N, and the cached appearance object is
			// updated to match.
			PdfCosDictionary nAppearances = new PdfCosDictionary();
			nAppearances[PdfNames.N] = xObjectStream;

			ViewProcess[PdfNames.AP] = nAppearances;
			this.appearance = new PdfAnnotationAppearance(xObjectStream);
		}
	}
}
