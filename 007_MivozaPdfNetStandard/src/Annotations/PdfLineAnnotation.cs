/*
 * Models a PDF line annotation by reading and writing entries of its underlying dictionary
 * (ViewProcess) and rebuilding a normal appearance stream after each change. Colors are stored as
 * component arrays under /C and /IC, the width under /BS /W, the end symbols as two names under
 * /LE, and the endpoints as four numbers under /L. Setters that move an endpoint or change the
 * width also recompute /Rect as the line's bounding box padded by five line widths. They then call
 * CreateNormalAppearance, which reads those same entries back through the getters. The endpoint
 * setters need the annotation to already belong to a page, because points are converted between
 * visual and standard page coordinates.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a line annotation. This type of annotation displays a single straight line in the PDF document.
	/// </summary>
	public class PdfLineAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of a line annotation.
		/// </summary>
		public PdfLineAnnotation()
		{
			// The default line runs from (0,0) to (1,1) with a red stroke. /Rect is set to the
			// same unpadded box, so it only follows the padded bounding-box rule once an endpoint
			// or the width is set.
			this.ViewProcess[PdfNames.Subtype] = PdfNames.Line;
			this.ViewProcess[PdfNames.C] = new PdfCosArray(new double[] { 1d, 0d, 0d });
			this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { 0d, 0d, 1d, 1d });
			this.ViewProcess[PdfNames.L] = new PdfCosArray(new double[] { 0d, 0d, 1d, 1d });
			this.annotationType = PdfAnnotationType.Line;

			// Building the appearance here gives a new annotation a visible normal appearance
			// before any property is set.
			this.CreateNormalAppearance();
		}

		/// <summary>
		/// Wraps an existing dictionary. Unlike the public constructor, it writes no defaults and
		/// does not rebuild the appearance, so any /AP already present is kept until a setter runs.
		/// </summary>
		internal PdfLineAnnotation(PdfCosDictionary cosDictionary)
			: base(cosDictionary)
		{
			this.annotationType = PdfAnnotationType.Line;
		}

		/// <summary>
		/// Gets or sets the color used to fill in the line endings, if any.
		/// The value may be null if no color was previously set or has been removed.
		/// </summary>
		/// <remarks>The color must be in the grayscale, RGB, or CMYK color space.</remarks>
		public PdfColor InteriorColor
		{
			get
			{
				// Returns null when /IC is missing, is not an array, or holds a component count
				// other than 1, 3 or 4.
				PdfColor color = null;
				PdfCosArray interiorColor = this.ViewProcess[PdfNames.IC] as PdfCosArray;

				if (interiorColor != null)
				{
					double[] colorGroup = interiorColor.ToDoubleArray();

					switch (colorGroup.Length)
					{
						case 1:
							color = new PdfGrayColor(colorGroup[0]);
							break;
						case 3:
							// RGB components stored as 0–1 reals are scaled to bytes with
							// rounding: 0.5 gives 255*0.5+0.5 = 128 after truncation, and 1.0
							// gives 255.
							color = new PdfRgbColor((byte)(byte.MaxValue * colorGroup[0] + .5), (byte)(byte.MaxValue * colorGroup[1] + .5), (byte)(byte.MaxValue * colorGroup[2] + .5));
							break;
						case 4:
							color = new PdfCmykColor(colorGroup[0], colorGroup[1], colorGroup[2], colorGroup[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				// The appearance is rebuilt only when the new value differs, by the != comparison,
				// from the color decoded from /IC. A null value clears the entry.
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						// Only gray, RGB and CMYK are accepted, matching the 1, 3 and 4 component
						// counts the getter can decode.
						if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
							value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
							value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
						{
							throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}
					}

					if (value != null)
					{
						// The getter multiplies stored RGB components by 255, so a color
						// round-trips only if Components yields values in the 0–1 range.
						double[] colorGroup = value.Components;
						this.ViewProcess[PdfNames.IC] = new PdfCosArray(colorGroup);
					}
					else
						this.ViewProcess[PdfNames.IC] = null;

					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		/// <remarks>The color must be in the grayscale, RGB, or CMYK color space.</remarks>
		public PdfColor LineColor
		{
			get
			{
				PdfColor color = null;
				PdfCosArray lineColor = this.ViewProcess[PdfNames.C] as PdfCosArray;

				if (lineColor != null)
				{
					double[] colorGroup = lineColor.ToDoubleArray();

					switch (colorGroup.Length)
					{
						case 1:
							color = new PdfGrayColor(colorGroup[0]);
							break;
						case 3:
							color = new PdfRgbColor((byte)(byte.MaxValue * colorGroup[0] + .5), (byte)(byte.MaxValue * colorGroup[1] + .5), (byte)(byte.MaxValue * colorGroup[2] + .5));
							break;
						case 4:
							color = new PdfCmykColor(colorGroup[0], colorGroup[1], colorGroup[2], colorGroup[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				// Unlike InteriorColor, this setter does not compare against the current value and
				// always rebuilds the appearance. A null color removes /C; CreateNormalAppearance
				// then writes no stroke color and picks no stroking operator.
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
						value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
						value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
					}
				}

				if (value != null)
				{
					double[] colorGroup = value.Components;
					this.ViewProcess[PdfNames.C] = new PdfCosArray(colorGroup);
				}
				else
					this.ViewProcess[PdfNames.C] = null;

				this.CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the width of the line.
		/// </summary>
		public double LineWidth
		{
			get
			{
				// The width defaults to 1 when /BS or its /W entry is absent.
				double lineWidth = 1d;
				PdfCosDictionary borderStyle = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;

				if (borderStyle != null)
				{
					lineWidth = borderStyle.GetKeyValueAsNumber("/W", 1d);
				}

				return lineWidth;
			}
			set
			{
				// Zero is allowed. With zero width the appearance writes neither a stroke color
				// nor a w operator, so at most a fill is painted.
				if (value < 0d)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				if (value != this.LineWidth)
				{
					PdfCosDictionary borderStyle = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;

					// A missing border-style dictionary is created and stored before /W is written
					// into it.
					if (borderStyle == null)
					{
						borderStyle = new PdfCosDictionary();
						this.ViewProcess[PdfNames.BS] = borderStyle;

						borderStyle[PdfNames.S] = PdfNames.S;
					}

					borderStyle[PdfNames.W] = new PdfCosNumber(value);

					// /Rect is rebuilt from the endpoints in /L, padded by five line widths on
					// every side. For example, L = [10 20 110 60] with width 2 gives Rect [0 10
					// 120 70]. A missing or malformed /L leaves /Rect unchanged.
					PdfCosArray annotationRectangle = this.ViewProcess[PdfNames.L] as PdfCosArray;

					if (annotationRectangle != null)
					{
						if (annotationRectangle.Length == 4)
						{
							double x1 = annotationRectangle.GetElementAsNumber(0);
							double y1 = annotationRectangle.GetElementAsNumber(1);
							double x2 = annotationRectangle.GetElementAsNumber(2);
							double y2 = annotationRectangle.GetElementAsNumber(3);
							// Reading LineWidth again here picks up the /W value written just
							// above.
							double lineWidth = this.LineWidth;
							this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(x1, x2) - 5 * lineWidth, Math.Min(y1, y2) - 5 * lineWidth, Math.Max(x1, x2) + 5 * lineWidth, Math.Max(y1, y2) + 5 * lineWidth });
						}
					}

					// The appearance is regenerated last so it sees both the new width and the new
					// /Rect.
					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the symbol used to begin the line.
		/// </summary>
		public PdfLineEndSymbol StartLineSymbol
		{
			get
			{
				// An absent /LE means no symbol, and index 0 holds the start end. Names other than
				// the four recognized ones also decode as None.
				PdfLineEndSymbol symbol = PdfLineEndSymbol.None;
				PdfCosArray symbolArray = this.ViewProcess.GetKeyValueAsArray("/LE", null);

				if (symbolArray != null)
				{
					string name = (symbolArray[0] as PdfCosName).Value;

					if (name == "/None")
					{
						symbol = PdfLineEndSymbol.None;
					}
					else if (name == "/Circle")
					{
						symbol = PdfLineEndSymbol.Circle;
					}
					else if (name == "/ClosedArrow")
					{
						symbol = PdfLineEndSymbol.ClosedArrow;
					}
					else if (name == "/OpenArrow")
					{
						symbol = PdfLineEndSymbol.OpenArrow;
					}
				}

				return symbol;
			}
			set
			{
				if (value != this.StartLineSymbol)
				{
					PdfCosArray symbolArray = this.ViewProcess[PdfNames.LE] as PdfCosArray;

					if (symbolArray == null)
					{
						// When /LE is missing, a two-entry array with /None at both ends is
						// created, so the other end keeps its default when only this end is set.
						symbolArray = new PdfCosArray();

						symbolArray.Add(new PdfCosName("/None"));
						symbolArray.Add(new PdfCosName("/None"));

						this.ViewProcess[PdfNames.LE] = symbolArray;
					}

					// The stored name is the enum member's name prefixed with a slash, so it
					// relies on member names matching the names the getter recognizes.
					symbolArray[0] = new PdfCosName("/" + value.ToString());

					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the symbol used to end the line.
		/// </summary>
		public PdfLineEndSymbol EndLineSymbol
		{
			get
			{
				PdfLineEndSymbol symbol = PdfLineEndSymbol.None;
				PdfCosArray symbolArray = this.ViewProcess.GetKeyValueAsArray("/LE", null);

				if (symbolArray != null)
				{
					// Index 1 of /LE holds the symbol for the end point; decoding otherwise
					// matches StartLineSymbol.
					string name = (symbolArray[1] as PdfCosName).Value;

					if (name == "/None")
					{
						symbol = PdfLineEndSymbol.None;
					}
					else if (name == "/Circle")
					{
						symbol = PdfLineEndSymbol.Circle;
					}
					else if (name == "/ClosedArrow")
					{
						symbol = PdfLineEndSymbol.ClosedArrow;
					}
					else if (name == "/OpenArrow")
					{
						symbol = PdfLineEndSymbol.OpenArrow;
					}
				}

				return symbol;
			}
			set
			{
				if (value != this.EndLineSymbol)
				{
					PdfCosArray symbolArray = this.ViewProcess[PdfNames.LE] as PdfCosArray;

					if (symbolArray == null)
					{
						symbolArray = new PdfCosArray();

						symbolArray.Add(new PdfCosName("/None"));
						symbolArray.Add(new PdfCosName("/None"));

						this.ViewProcess[PdfNames.LE] = symbolArray;
					}

					// Only the second entry is replaced, leaving the start symbol as it was.
					symbolArray[1] = new PdfCosName("/" + value.ToString());

					this.CreateNormalAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the rectangle that is defining the position and the size of the
		/// annotation on the page's coordinate plane.
		/// </summary>
		/// <remarks>
		/// Visual rectangle property cannot be set for a line annotation, use the
		/// StartPoint / EndPoint properties instead.
		/// </remarks>
		public override PdfVisualRectangle VisualRectangle
		{
			get
			{
				return base.VisualRectangle;
			}
			set
			{
				// /Rect is derived from /L and the line width by the endpoint and width setters,
				// so direct assignment is refused.
				throw new InvalidOperationException("VisualRectangle property cannot be set for line annotations, use the StartPoint / EndPoint properties instead.");
			}
		}

		/// <summary>
		/// Gets or sets the first end point of the line.
		/// The StartPoint is a point relative to the page's coordinate plane. The beginning of the
		/// line will begin at the specified point on the page's coordinate plane.
		/// </summary>
		public PdfPoint StartPoint
		{
			get
			{
				// Returns null when /L is missing or does not hold exactly four numbers. Without a
				// page, the raw /L coordinates are returned unconverted.
				PdfPoint point = null;
				PdfCosArray lineArray = this.ViewProcess[PdfNames.L] as PdfCosArray;

				if ((lineArray != null) && (lineArray.Length == 4))
				{
					point = new PdfPoint();
					point.X = lineArray.GetElementAsNumber(0);
					point.Y = lineArray.GetElementAsNumber(1);

					if (this.Page != null)
					{
						point = ServerProvider.ConvertStandardPointToVisualPoint(point, this.Page);
					}
				}

				return point;
			}
			set
			{

				// A page is required because the incoming point is converted from visual to
				// standard coordinates relative to that page.
				if (this.Page == null)
				{
					throw new ArgumentException("The annotation must be added to a page before setting the StartPoint property.");
				}

				if (value == null)
				{
					throw new ArgumentNullException("StartPoint");
				}

				PdfCosArray lineArray = this.ViewProcess[PdfNames.L] as PdfCosArray;

				// A missing or malformed /L is reset to the default line from (0,0) to (1,1)
				// before the first pair is overwritten, so the end point becomes (1,1).
				if ((lineArray == null) || (lineArray.Length != 4))
				{
					lineArray = new PdfCosArray();

					lineArray.Add(new PdfCosNumber(0));
					lineArray.Add(new PdfCosNumber(0));
					lineArray.Add(new PdfCosNumber(1));
					lineArray.Add(new PdfCosNumber(1));

					this.ViewProcess[PdfNames.L] = lineArray;
				}

				value = ServerProvider.ConvertVisualPointToStandardPoint(value, this.Page);

				lineArray[0] = new PdfCosNumber(value.X);
				lineArray[1] = new PdfCosNumber(value.Y);

				// The opposite endpoint is read from the second pair of /L, which is already in
				// standard coordinates.
				double x2 = lineArray.GetElementAsNumber(2);
				double y2 = lineArray.GetElementAsNumber(3);
				double lineWidth = this.LineWidth;
				// /Rect becomes the box around the new start and the existing end, padded by five
				// line widths on each side.
				this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, x2) - 5 * lineWidth, Math.Min(value.Y, y2) - 5 * lineWidth, Math.Max(value.X, x2) + 5 * lineWidth, Math.Max(value.Y, y2) + 5 * lineWidth });

				this.CreateNormalAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the second end point of the line.
		/// The EndPoint is a point relative to the page's coordinate plane. The end of the
		/// line will end at the specified point on the page's coordinate plane.
		/// </summary>
		public PdfPoint EndPoint
		{
			get
			{
				PdfPoint point = null;
				PdfCosArray lineArray = this.ViewProcess[PdfNames.L] as PdfCosArray;

				if (lineArray != null)
				{
					if (lineArray.Length == 4)
					{
						point = new PdfPoint();
						point.X = lineArray.GetElementAsNumber(2);
						point.Y = lineArray.GetElementAsNumber(3);

						if (this.Page != null)
						{
							point = ServerProvider.ConvertStandardPointToVisualPoint(point, this.Page);
						}
					}
				}

				return point;
			}
			set
			{

				// Same precondition as StartPoint: the conversion to standard coordinates needs
				// the owning page.
				if (this.Page == null)
				{
					throw new ArgumentException("The annotation must be added to a page before setting the EndPoint property.");
				}

				if (value == null)
				{
					throw new ArgumentNullException("EndPoint");
				}

				PdfCosArray lineArray = this.ViewProcess[PdfNames.L] as PdfCosArray;

				// A missing or malformed /L is reset to (0,0)–(1,1), so the start point stays at
				// (0,0) after the second pair is overwritten.
				if ((lineArray == null) || (lineArray.Length != 4))
				{
					lineArray = new PdfCosArray();

					lineArray.Add(new PdfCosNumber(0));
					lineArray.Add(new PdfCosNumber(0));
					lineArray.Add(new PdfCosNumber(1));
					lineArray.Add(new PdfCosNumber(1));

					this.ViewProcess[PdfNames.L] = lineArray;
				}

				value = ServerProvider.ConvertVisualPointToStandardPoint(value, this.Page);

				lineArray[2] = new PdfCosNumber(value.X);
				lineArray[3] = new PdfCosNumber(value.Y);

				// The opposite endpoint is read from the first pair of /L, which is already in
				// standard coordinates.
				double x0 = lineArray.GetElementAsNumber(0);
				double y0 = lineArray.GetElementAsNumber(1);
				double lineWidth = this.LineWidth;
				this.ViewProcess[PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, x0) - 5 * lineWidth, Math.Min(value.Y, y0) - 5 * lineWidth, Math.Max(value.X, x0) + 5 * lineWidth, Math.Max(value.Y, y0) + 5 * lineWidth });

				this.CreateNormalAppearance();
			}
		}
		
		/// <summary>
		/// Builds a Form XObject that draws the line and its end symbols, and stores it as the
		/// normal appearance under /AP /N, replacing any earlier one. Every public setter calls it.
		/// It reads colors, width, symbols, /L and the rectangle back through the properties, so it
		/// must run after the dictionary has been updated.
		/// </summary>
		internal override void CreateNormalAppearance()
		{
			PdfCosStream appearanceStream = new PdfCosStream();

			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);

			PdfCosDictionary resources1 = new PdfCosDictionary();
			resources1[PdfNames.ProcSet] = procSet;

			string opacity = "";

			// An ExtGState named /Opacity is added only when 0 <= Opacity < 1. It sets both
			// stroking (CA) and non-stroking (ca) alpha, and the content starts with the gs
			// operator that selects it. Any other opacity writes nothing here.
			if (this.Opacity < 1.0)
			{
				if (this.Opacity >= 0)
				{
					PdfCosDictionaryContainer opacity1 = new PdfCosDictionaryContainer();
					opacity1[PdfNames.Type] = PdfNames.ExtGState;
					opacity1[PdfNames.CA] = new PdfCosNumber(this.Opacity);
					opacity1[PdfNames.ca] = new PdfCosNumber(this.Opacity);

					PdfCosDictionary opacity2 = new PdfCosDictionary();
					opacity2["/Opacity"] = opacity1;

					resources1[PdfNames.ExtGState] = opacity2;

					opacity = "/Opacity gs\r\n";
				}
			}

			appearanceStream[PdfNames.Resources] = resources1;

			appearanceStream.InternalStream = new PdfBlockStream();
			PluginSite.WriteString(appearanceStream.InternalStream, opacity);

			// Content coordinates are relative to the rectangle's lower-left corner, so the
			// rectangle's width and height size the form's bounding box.
			PdfStandardRectangle realVisualRectangle = this.Rectangle;
			double width = realVisualRectangle.Width;
			double height = realVisualRectangle.Height;

			int rotation = this.Rotation;
			// For quarter-turn rotations the box dimensions swap and a scaling cm is written. For
			// example, a 100 by 50 rectangle gives a 50 by 100 box and the matrix 0.5 0 0 2 0 0.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = realVisualRectangle.Height;
				height = realVisualRectangle.Width;

				double xRotationMatrix = realVisualRectangle.Width / width;
				double yRotationMatrix = realVisualRectangle.Height / height;

				PluginSite.WriteReals(appearanceStream.InternalStream, new double[] { yRotationMatrix, 0, 0, xRotationMatrix });
				PluginSite.WriteString(appearanceStream.InternalStream, "0 0 cm\n");
			}

			double[] appearanceBBox = new double[] { 0d, 0d, width, height };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(appearanceBBox);

			// The form's /Matrix is derived from the bounding box and the rotation angle.
			double[] appearanceMatrix = ActionSet.GetRotationMatrix(appearanceBBox, rotation);
			appearanceStream[PdfNames.Matrix] = new PdfCosArray(appearanceMatrix);

			double lineWidth2 = this.LineWidth;
			// The operator index adds 2 for a stroke color and 1 for an interior color. Index 0
			// paints nothing, 1 fills (f), 2 strokes (S) and 3 fills and strokes (B).
			string[] strokeOrFillOperator = { "", "f", "S", "B" };
			int strokeOrFillIndex = 0;

			// The stroke color is written only for a positive width. Components pass through the
			// shared buffer, and CopyComponents returns the count to write; the line color uses
			// the true flag and the interior color below uses false.
			if (this.LineColor != null && lineWidth2 > 0)
			{
				int lenght = this.LineColor.CopyComponents(this.doubleBuffer, 0);
				PluginSite.WriteDeviceColor(appearanceStream.InternalStream, this.doubleBuffer, 0, lenght, true);

				strokeOrFillIndex = 2;
			}

			if (this.InteriorColor != null)
			{
				int lenght = this.InteriorColor.CopyComponents(this.doubleBuffer, 0);
				PluginSite.WriteDeviceColor(appearanceStream.InternalStream, this.doubleBuffer, 0, lenght, false);

				strokeOrFillIndex += 1;
			}

			// A zero width writes no w operator, leaving the width at the graphics state's
			// default.
			if (lineWidth2 > 0)
			{
				PluginSite.WriteReals(appearanceStream.InternalStream, new double[] { lineWidth2 });
				PluginSite.WriteString(appearanceStream.InternalStream, "w\n");
			}

			PdfCosArray lineArray = this.ViewProcess[PdfNames.L] as PdfCosArray;

			if (lineArray != null)
			{
				if (lineArray.Length == 4)
				{
					// Endpoints are shifted by the rectangle's lower-left corner. With L = [10 20
					// 110 60] and Rect [0 10 120 70], the line runs from (10,10) to (110,50) in
					// form space.
					double x1 = lineArray.GetElementAsNumber(0) - realVisualRectangle.LLX;
					double y1 = lineArray.GetElementAsNumber(1) - realVisualRectangle.LLY;
					double x2 = lineArray.GetElementAsNumber(2) - realVisualRectangle.LLX;
					double y2 = lineArray.GetElementAsNumber(3) - realVisualRectangle.LLY;

					PdfPoint start = new PdfPoint(x1, y1);
					PdfPoint end = new PdfPoint(x2, y2);

					// Each end-symbol helper writes its own subpath and returns where the line
					// itself should begin or end, such as the base of a closed arrow. No painting
					// operator is written in between, so the final operator paints the symbol
					// outlines together with the line.
					PdfPoint adjStart = this.ChangeVector(appearanceStream.InternalStream, start, end);
					PdfPoint adjEnd = this.RebuildNetwork(appearanceStream.InternalStream, start, end);

					PluginSite.WriteReals(appearanceStream.InternalStream, new double[] { adjStart.X, adjStart.Y });
					PluginSite.WriteString(appearanceStream.InternalStream, "m\n");

					PluginSite.WriteReals(appearanceStream.InternalStream, new double[] { adjEnd.X, adjEnd.Y });
					PluginSite.WriteString(appearanceStream.InternalStream, "l " + strokeOrFillOperator[strokeOrFillIndex] + "\n");
				}
			}

			// The content is Flate-compressed, and /Filter declares this so readers decode it.
			appearanceStream.InternalStream = LineType.FlateEncode(appearanceStream.InternalStream);
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary ap = new PdfCosDictionary();
			ap[PdfNames.N] = appearanceStream;
			this.ViewProcess[PdfNames.AP] = ap;

			// The cached appearance object is replaced so it matches the new /AP entry.
			this.appearance = new PdfAnnotationAppearance(appearanceStream);
		}

		/// <summary>
		/// Draws the start symbol at start, pointing along the line toward end, and returns the
		/// adjusted start point. With no symbol it writes nothing and returns start unchanged.
		/// </summary>
		private PdfPoint ChangeVector(Stream stream, PdfPoint start, PdfPoint end)
		{
			PdfLineEndSymbol startSymbol = this.StartLineSymbol;
			PdfPoint returnPoint = null;

			switch (startSymbol)
			{
				case PdfLineEndSymbol.None:
					returnPoint = start;
					break;
				case PdfLineEndSymbol.Circle:
					returnPoint = CircleSymbol(stream, start, end);
					break;
				case PdfLineEndSymbol.ClosedArrow:
					returnPoint = ArrowSymbol(stream, start, end, false);
					break;
				case PdfLineEndSymbol.OpenArrow:
					returnPoint = ArrowSymbol(stream, start, end, true);
					break;
			}

			return returnPoint;
		}

		/// <summary>
		/// Mirrors ChangeVector for the end point. The arguments are swapped so the symbol sits at
		/// end and faces toward start.
		/// </summary>
		private PdfPoint RebuildNetwork(Stream stream, PdfPoint start, PdfPoint end)
		{
			PdfLineEndSymbol endSymbol = this.EndLineSymbol;
			PdfPoint returnPoint = null;

			switch (endSymbol)
			{
				case PdfLineEndSymbol.None:
					returnPoint = end;
					break;
				case PdfLineEndSymbol.Circle:
					returnPoint = CircleSymbol(stream, end, start);
					break;
				case PdfLineEndSymbol.ClosedArrow:
					returnPoint = ArrowSymbol(stream, end, start, false);
					break;
				case PdfLineEndSymbol.OpenArrow:
					returnPoint = ArrowSymbol(stream, end, start, true);
					break;
			}

			return returnPoint;
		}

		/// <summary>
		/// Draws an arrowhead whose tip is at start. A closed arrow is closed with h and returns
		/// its base midpoint, so the line stops at the base. An open arrow returns the tip, so the
		/// line runs all the way to it.
		/// </summary>
		private PdfPoint ArrowSymbol(Stream stream, PdfPoint start, PdfPoint end, bool open)
		{
			double lineWidth = this.LineWidth;
			// The arrow length is the smaller of one third of the segment length and five line
			// widths, so short lines get proportionally small heads.
			double lenght = Math.Min(Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y)) / 3d, lineWidth * 5);
			// The y difference is negated, so the angle is measured with y flipped. That is why
			// cos is added and sin subtracted when stepping from start toward end.
			double angle = Math.Atan2(start.Y - end.Y, end.X - start.X);
			// (x0,y0) lies on the line at the arrow length from the tip, and (x1,y1) and (x2,y2)
			// sit half that length to either side of it, perpendicular to the line. For example,
			// start (0,0), end (30,0) and width 1 give length min(10,5) = 5, base (5,0) and
			// corners (5,-2.5) and (5,2.5).
			double x0 = start.X + lenght * Math.Cos(angle);
			double y0 = start.Y - lenght * Math.Sin(angle);
			double x1 = x0 - lenght / 2 * Math.Sin(angle);
			double y1 = y0 - lenght / 2 * Math.Cos(angle);
			double x2 = x0 + lenght / 2 * Math.Sin(angle);
			double y2 = y0 + lenght / 2 * Math.Cos(angle);

			PluginSite.WriteReals(stream, new double[] { x1, y1 });
			PluginSite.WriteString(stream, "m ");

			PluginSite.WriteReals(stream, new double[] { start.X, start.Y });
			PluginSite.WriteString(stream, "l ");

			PluginSite.WriteReals(stream, new double[] { x2, y2 });
			PluginSite.WriteString(stream, "l ");

			if (!open)
			{
				PluginSite.WriteString(stream, "h ");
			}

			if (!open)
				return new PdfPoint(x0, y0);
			else
				return start;
		}

		/// <summary>
		/// Draws a circle centered on start and returns the point where the circle meets the line
		/// toward end. The radius is the smaller of one third of the segment length and three line
		/// widths. For example, start (0,0), end (30,0) and width 1 give radius 3 and return (3,0).
		/// </summary>
		private PdfPoint CircleSymbol(Stream stream, PdfPoint start, PdfPoint end)
		{
			double lineWidth = this.LineWidth;
			// When start and end coincide, the distance is 0, so the radius is 0 and the circle
			// collapses onto the point.
			double radius = Math.Min(Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y)) / 3d, lineWidth * 3);
			double angle = Math.Atan2(start.Y - end.Y, end.X - start.X);
			double x3 = start.X + radius * Math.Cos(angle);
			double y3 = start.Y - radius * Math.Sin(angle);

			// k scales the control-point offsets so that each of the four cubic curves
			// approximates a quarter of the circle.
			double k = 0.552299976348877;

			// The path starts at the circle's rightmost point and runs counterclockwise through
			// the top, left and bottom quarters back to where it began.
			PluginSite.WriteReals(stream, new double[] { start.X + radius, start.Y });
			PluginSite.WriteString(stream, "m\n");

			PluginSite.WriteReals(stream, new double[] { start.X + radius, start.Y + radius * k, start.X + radius * k, start.Y + radius, start.X, start.Y + radius });
			PluginSite.WriteString(stream, "c\n");

			PluginSite.WriteReals(stream, new double[] { start.X - radius * k, start.Y + radius, start.X - radius, start.Y + radius * k, start.X - radius, start.Y });
			PluginSite.WriteString(stream, "c\n");

			PluginSite.WriteReals(stream, new double[] { start.X - radius, start.Y - radius * k, start.X - radius * k, start.Y - radius, start.X, start.Y - radius });
			PluginSite.WriteString(stream, "c\n");

			PluginSite.WriteReals(stream, new double[] { start.X + radius * k, start.Y - radius, start.X + radius, start.Y - radius * k, start.X + radius, start.Y });
			PluginSite.WriteString(stream, "c\n");

			return new PdfPoint(x3, y3);
		}
	}
}
