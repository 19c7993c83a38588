using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.NetStandard;


namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the content stream of a page content.
    /// </summary>
    public class PdfContentStream
    {
        private PdfGraphics m_graphcis;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStream"/> class.
        /// </summary>
        /// <param name="graphics">The output graphics that contents will be written to.</param>
        public PdfContentStream(PdfGraphics graphics)
        {
            if (graphics == null) { throw new ArgumentNullException(nameof(graphics)); }

            m_graphcis = graphics;
        }

        /// <summary>
        /// Writes a byte to the content stream.
        /// </summary>
        /// <param name="b">The byte to write.</param>
        public void WriteByte(byte b)
        {
            m_graphcis.ContentStream.InternalStream.WriteByte(b);
        }

        /// <summary>
        /// Writes an array of bytes to the content stream.
        /// </summary>
        /// <param name="buffer">The array of bytes to write.</param>
        public void WriteBytes(byte[] buffer)
        {
            if (buffer == null) { throw new ArgumentNullException(nameof(buffer)); }

            WriteBytes(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes an operator to the content stream.
        /// </summary>
        /// <param name="op">The operator to write.</param>
        public void AddOperator(PdfContentStreamOperator op)
        {
            op.WriteOperator(m_graphcis.ContentStream.InternalStream);
        }

        /// <summary>
        /// Removes all content from this content stream.
        /// </summary>
        public void Clear()
        {
            m_graphcis.Reset();
        }

        /// <summary>
        /// Resets the page coordinate system to the PDF default page coordinate system.
        /// </summary>
        public void ResetPdfCoordinateSystem()
        {
            m_graphcis.Container.ResetPdfCoordinateSystem();
        }

        /// <summary>
        /// Restores page coordinate system to the visual page coordinate system.
        /// </summary>
        public void RestoreVisualCoordinateSystem()
        {
            m_graphcis.Container.RestoreVisualCoordinateSystem();
        }

        /// <summary>
        /// Writes an array of bytes to the content stream.
        /// </summary>
        /// <param name="buffer">The array of bytes to write.</param>
        /// <param name="offset">The starting point in the <paramref name="buffer"/> from which writing begins.</param>
        /// <param name="count">The number of bytes to write.</param>
        public void WriteBytes(byte[] buffer, int offset, int count)
        {
            m_graphcis.ContentStream.InternalStream.Write(buffer, offset, count);
        }



        /// <summary>
        /// Closes, fills with a nonzero winding number rule if fillMode is NonZeroWinding or even-odd rule if fillMode is EvenOdd,
        /// and strokes the path using the current color, and line width.
        /// </summary>
        /// <param name="fillMode">The fill mode.</param>
        public void CloseFillNonZeroStroke(PdfFillMode fillMode)
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "b " : "b* ");
        }

        /// <summary>
        /// Fills and then strokes the path.
        /// </summary>
        /// <param name="fillMode">The fill mode.</param>
        public void FillNonZeroStroke(PdfFillMode fillMode)
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "B " : "B* ");
        }

        /// <summary>
        /// Begins a marked-content sequence with an associated property list.
        /// </summary>
        /// <param name="tag">The name object that identifies the role of the marked-content sequence in the document.</param>
        /// <param name="properties">The dictionary or name object that provides property value for the tag.</param>
        public void BeginMarkedContentWithPropertyList(PdfCosName tag, PdfCosObject properties)
        {
            if (tag == null) { throw new ArgumentNullException(nameof(tag)); }
            if (properties == null) { throw new ArgumentNullException(nameof(properties)); }
            if ((properties.Type != PdfCosObjectType.Name) && (properties.Type != PdfCosObjectType.Dictionary))
            {
                throw new ArgumentOutOfRangeException(nameof(properties), "properties must be either a dictionary or a name object.");
            }

            ControlResolver cache = new ControlResolver(0, m_graphcis.ContentStream.InternalStream, new WindowSerializer(), false);
            tag.Save(cache, 0);
            properties.Save(cache, 0);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, " BDC ");
        }

        /// <summary>
        /// Begin inline image.
        /// </summary>
        public void BeginInlineImage()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "BI ");
        }

        /// <summary>
        /// Begins a marked-content sequence.
        /// </summary>
        /// <param name="tag">The name object that identifies the role of the marked-content sequence in the document.</param>
        public void BeginMarkedContent(PdfCosName tag)
        {
            if (tag == null) { throw new ArgumentNullException(nameof(tag)); }

            string tagValue = tag.Value;
            tagValue = StubType.EscapeName(tagValue, true);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, tagValue + " BMC ");
        }

        /// <summary>
        /// Begin text object.
        /// </summary>
        public void BeginText()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "BT ");
        }

        /// <summary>
        /// Begin compatibility section.
        /// </summary>
        public void BeginCompatibilitySection()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "BX ");
        }

        /// <summary>
        /// Appends a cubic Bezier curve to the current path. The curve extends from the current point
        /// to the point (<paramref name="x3"/>, <paramref name="y3"/>), using 
        /// <paramref name="x1"/>, <paramref name="y1"/>, <paramref name="x2"/>, and
        /// <paramref name="y2"/> as the Bezier control points. The new current point is <paramref name="x3"/>,
        /// <paramref name="y3"/>.
        /// </summary>
        /// <param name="x1">The x coordinate of the first control point.</param>
        /// <param name="y1">The y coordinate of the first control point.</param>
        /// <param name="x2">The x coordinate of the second control point.</param>
        /// <param name="y2">The y coordinate of the second control point.</param>
        /// <param name="x3">The x coordinate of the ending point.</param>
        /// <param name="y3">The y coordinate of the ending point.</param>
        public void CCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x1, y1, x2, y2, x3, y3 });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "c ");
        }

        /// <summary>
        /// Appends a matrix to the current transformation matrix.
        /// </summary>
        /// <param name="a">The a component of the affine transformation matrix.</param>
        /// <param name="b">The b component of the affine transformation matrix.</param>
        /// <param name="c">The c component of the affine transformation matrix.</param>
        /// <param name="d">The d component of the affine transformation matrix.</param>
        /// <param name="e">The e component of the affine transformation matrix.</param>
        /// <param name="f">The f component of the affine transformation matrix.</param>
        public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { a, b, c, d, e, f });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "cm ");
        }

        /// <summary>
        /// Sets the non-stroking color space for further operation.
        /// </summary>
        /// <param name="colorSpace">The color space that will be set.</param>
        public void SetFillColorSpace(PdfColorSpace colorSpace)
        {
            if (colorSpace == null) { throw new ArgumentNullException(nameof(colorSpace)); }

            string csResourceName = m_graphcis.Container.AddColorSpaceResource(colorSpace);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, csResourceName + " cs ");
        }

        /// <summary>
        /// Sets the stroking color space for further operation.
        /// </summary>
        /// <param name="colorSpace">The color space that will be set.</param>
        public void SetStrokeColorSpace(PdfColorSpace colorSpace)
        {
            if (colorSpace == null) { throw new ArgumentNullException(nameof(colorSpace)); }

            string csResourceName = m_graphcis.Container.AddColorSpaceResource(colorSpace);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, csResourceName + " CS ");
        }

        /// <summary>
        /// Sets the line dash patter for further stroking operations.
        /// </summary>
        /// <param name="dashPhase">The dash phase.</param>
        /// <param name="dashPattern">The dash pattern.</param>
        public void SetLineDashPattern(double dashPhase, double[] dashPattern)
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "[");
            if( (dashPattern != null) && (dashPattern.Length > 0) ) 
            {
                PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, dashPattern);
            }
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "]");
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { dashPhase });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "d ");
        }

        /// <summary>
        /// Draws the specified image.
        /// </summary>
        /// <param name="image">The image that will be drawn.</param>
        public void ShowImage(PdfImage image)
        {
            string imageResourceName = m_graphcis.Container.AddXObjectResource(image.CosDictionary);
               
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, imageResourceName + " Do ");
        }

        /// <summary>
        /// Draws the specified XObject.
        /// </summary>
        /// <param name="xObject">The XObject that will be drawn.</param>
        public void ShowFormXObject(PdfFormXObject xObject)
        {
            string objectName = m_graphcis.Container.AddXObjectResource(xObject.CosDictionary);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, objectName + " Do ");
        }   

        /// <summary>
        /// Appends a marked-content point to the current position in the content stream.
        /// </summary>
        /// <param name="tag">The name object that identifies the role of the marked-content point in the document.</param>
        /// <param name="properties">The dictionary or name object that provides property value for the tag.</param>
        public void DefineMarkedContentPointWithPropertyList(PdfCosName tag, PdfCosObject properties)
        {
            if (tag == null) { throw new ArgumentNullException(nameof(tag)); }
            if (properties == null) { throw new ArgumentNullException(nameof(properties)); }
            if ((properties.Type != PdfCosObjectType.Name) && (properties.Type != PdfCosObjectType.Dictionary))
            {
                throw new ArgumentOutOfRangeException(nameof(properties), "properties must be either a dictionary or a name object.");
            }

            ControlResolver cache = new ControlResolver(0, m_graphcis.ContentStream.InternalStream, new WindowSerializer(), false);
            tag.Save(cache, 0);
            properties.Save(cache, 0);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, " DP ");
        }

        /// <summary>
        /// End inline image.
        /// </summary>
        public void EndInlineImage()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "EI ");
        }

        /// <summary>
        /// End marked content.
        /// </summary>
        public void EndMarkedContent()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "EMC ");
        }

        /// <summary>
        /// End text object.
        /// </summary>
        public void EndText()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "ET ");
        }

        /// <summary>
        /// End compatibility section.
        /// </summary>
        public void EndCompatibilitySection()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "EX ");
        }

        /// <summary>
        /// Fills the path using the current non stroking colorspace or pattern with a nonzero winding number rule if fillMode
        /// is NonZeroWinding, otherwise uses an even-odd rule.
        /// </summary>
        /// <param name="fillMode">The fill mode.</param>
        public void FillPath(PdfFillMode fillMode)
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "f " : "f* ");
        }

        /// <summary>
        /// Sets the non-stroking colorspace to DeviceGray (if it is not already the current non-stroking colorspace)
        /// and sets the gray tint to use for filling to the value of gray, which must be between 0.0 (black) to 1.0 (white).
        /// </summary>
        /// <param name="g">The value indicating the gray tint.</param>
        public void SetGrayFillColor(double g)
        {
            g = (g < 0) ? 0 : (g > 1) ? 1 : g;
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { g });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "g ");
        }

        /// <summary>
        /// Sets the stroking colorspace to DeviceGray (if it is not already the current stroking colorspace)
        /// and sets the gray tint to use for stroke to the value of gray, which must be between 0.0 (black) to 1.0 (white).
        /// </summary>
        /// <param name="g">The value indicating the gray tint.</param>
        public void SetGrayStrokeColor(double g)
        {
            g = (g < 0) ? 0 : (g > 1) ? 1 : g;
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { g });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "G ");
        }

        /// <summary>
        /// Sets the specified extended graphics state as the current graphic state.
        /// </summary>
        /// <param name="gs">The extended graphics state parameter dictionary.</param>
        public void SetExtendedGraphicsState(PdfExtendedGraphicState gs)
        {
            string gsResourceName = m_graphcis.Container.AddGraphicsStateResource(gs);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, gsResourceName + " gs ");
        }

        /// <summary>
        /// Closes the current subpath by appending a straight line segment from the current point to
        /// the starting point of the subpath.
        /// </summary>
        public void CloseSubpath()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "h ");
        }

        /// <summary>
        /// Sets the maximum error tolerance to use when rendering curves.
        /// </summary>
        /// <param name="flatness">Specify a number in the range 0 to 100;
        /// a value of 0 specifies the output device's default flatness tolerance.</param>
        public void SetFlatnessTolerance(double flatness)
        {
            flatness = (flatness < 0) ? 0 : (flatness > 100) ? 100 : flatness;
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { flatness });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "i ");
        }

        /// <summary>
        /// Begin inline image data.
        /// </summary>
        public void BeginInlineImageData()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "ID ");
        }

        /// <summary>
        /// Sets the line join style.
        /// </summary>
        /// <param name="lineJoin">The line join style.</param>
        public void SetLineJoin(PdfLineJoin lineJoin)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { (int)lineJoin });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "j ");
        }

        /// <summary>
        /// Sets the line cap style.
        /// </summary>
        /// <param name="lineCap">The line cap style.</param>
        public void SetLineCap(PdfLineCap lineCap)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { (int)lineCap });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "J ");
        }

        /// <summary>
        /// Sets cyan, magenta, yellow, and black to use for non-stroke CMYK operations for subsequent path-painting operations.
        /// Each operand must be between 0.0 (zero concentration) and 1.0 (maximum concentration).
        /// </summary>
        /// <param name="c">A number between 0.0 and 1.0 indicating the cyan tint.</param>
        /// <param name="m">A number between 0.0 and 1.0 indicating the magenta tint.</param>
        /// <param name="y">A number between 0.0 and 1.0 indicating the yellow tint.</param>
        /// <param name="k">A number between 0.0 and 1.0 indicating the black tint.</param>
        public void SetCmykFillColor(double c, double m, double y, double k)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { c, m, y, k });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "k ");
        }

        /// <summary>
        /// Sets cyan, magenta, yellow, and black to use for stroke CMYK operations for subsequent path-painting operations.
        /// Each operand must be between 0.0 (zero concentration) and 1.0 (maximum concentration).
        /// </summary>
        /// <param name="c">A number between 0.0 and 1.0 indicating the cyan tint.</param>
        /// <param name="m">A number between 0.0 and 1.0 indicating the magenta tint.</param>
        /// <param name="y">A number between 0.0 and 1.0 indicating the yellow tint.</param>
        /// <param name="k">A number between 0.0 and 1.0 indicating the black tint.</param>
        public void SetCmykStrokeColor(double c, double m, double y, double k)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { c, m, y, k });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "K ");
        }

        /// <summary>
        /// Appends a straight line segment from the current point to the point (<paramref name="x"/>, <paramref name="y"/>),
        /// to the current path.
        /// </summary>
        /// <param name="x">The x coordinate to draw a line to.</param>
        /// <param name="y">The y coordinate to draw a line to.</param>
        public void LineTo(double x, double y)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x, y });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "l ");
        }

        
        /// <summary>
        /// Begins a new subpath by moving the current point to coordinates (<paramref name="x"/>, <paramref name="y"/>), omitting any
        /// connecting line segment. If the previous path construction operator in the current path was also m, the new m overrides it.
        /// </summary>
        /// <param name="x">The x coordinate to move to.</param>
        /// <param name="y">The y coordinate to move to.</param>
        public void MoveTo(double x, double y)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x, y });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "m ");
        }

        /// <summary>
        /// Sets the miter limit, which is a parameter that limits the extent to which the join is pointed.
        /// </summary>
        /// <param name="miterLimit">The value of the miter limit.</param>
        public void SetMiterLimit(double miterLimit)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { miterLimit });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "M ");
        }

        /// <summary>
        /// Appends a marked-content point to the current position in the content stream.
        /// </summary>
        /// <param name="tag">The name object that identifies the role of the marked-content point in the document.</param>
        public void DefineMarkedContentPoint(PdfCosName tag)
        {
            if (tag == null) { throw new ArgumentNullException(nameof(tag)); }

            string tagValue = tag.Value;
            tagValue = StubType.EscapeName(tagValue, true);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, tagValue + " MP ");
        }

        /// <summary>
        /// Ends the path without filling or stroking it, and without closing it.
        /// Erases the current path and starts a new path.
        /// Usually used when clipping.
        /// </summary>
        public void EndPath()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "n ");
        }

        /// <summary>
        /// Saves the current graphics state on the graphics state stack.
        /// </summary>
        public void SaveGraphicsState()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "q ");
        }

        /// <summary>
        /// Restores the graphics state by removing the most recently saved state from the stack and making.
        /// it the current state.
        /// </summary>
        public void RestoreGraphicsState()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Q ");
        }

        /// <summary>
        /// Appends a rectangle to the current path as a complete subpath, with lower-left corner
        /// (<paramref name="x"/>, <paramref name="y"/>) and dimensions <paramref name="width"/> and <paramref name="height"/>.
        /// The rectangle is in user space.
        /// </summary>
        /// <param name="x">A x coordinate of lower-left corner of the rectangle.</param>
        /// <param name="y">A y coordinate of lower-left corner of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public void Rectangle(double x, double y, double width, double height)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x, y, width, height });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "re ");
        }

        /// <summary>
        /// Sets the non-stroking colorspace to DeviceRGB (if it is not already the current non-stroking colorspace),
        /// and sets the color to use for filling to the color of specified parameters,
        /// which must be between 0.0 (minimum intensity) and 1.0 (maximum intensity).
        /// </summary>
        /// <param name="r">The red color component.</param>
        /// <param name="g">The green color component.</param>
        /// <param name="b">The blue color component.</param>
        public void SetRgbFillColor(double r, double g, double b)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { r, g, b });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "rg ");
        }

        /// <summary>
        /// Sets the stroking colorspace to DeviceRGB (if it is not already the current stroking colorspace),
        /// and sets the color to use for stroke to the color of specified parameters,
        /// which must be between 0.0 (minimum intensity) and 1.0 (maximum intensity).
        /// </summary>
        /// <param name="r">The red color component.</param>
        /// <param name="g">The green color component.</param>
        /// <param name="b">The blue color component.</param>
        public void SetRgbStrokeColor(double r, double g, double b)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { r, g, b });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "RG ");
        }

        /// <summary>
        /// Closes the subpath, and strokes the path using the current color, and line width.
        /// </summary>
        public void CloseAndStrokePath()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "s ");
        }

        /// <summary>
        /// Strokes the path using the current color, and line width.
        /// </summary>
        public void StrokePath()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "S ");
        }

        /// <summary>
        /// Sets the color to use for non stroking operations in a device, CIE-based, or Indexed color space.
        /// </summary>
        /// <param name="color">The color components to use for filling, given in the color space specified by using SetFillColorSpace.</param>
        public void SetFillColor(params double[] color)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, color);
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "sc ");
        }

        /// <summary>
        /// Sets the color to use for stroking operations in a device, CIE-based, or Indexed color space.
        /// </summary>
        /// <param name="color">The color components to use for filling, given in the color space specified by using SetStrokeColorSpace.</param>
        public void SetStrokeColor(params double[] color)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, color);
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "SC ");
        }

        /// <summary>
        /// Sets the non-stroking color and non-stroking color space to use for non stroking operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the fill color space established by the most recent cs or CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="color">The new color values to use for non stroking operations.</param>
        public void SetFillColorN(params double[] color)
        {
            SetFillColorN(color, null);
        }

        /// <summary>
        /// Sets the non-stroking color and non-stroking color space to use for non stroking operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the fill color space established by the most recent cs or CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="pattern">The colored tiling pattern to use for non stroking operations.</param>
        public void SetFillColorN(PdfPattern pattern)
        {
            SetFillColorN(null, pattern);
        }

        /// <summary>
        /// Sets the non-stroking color and non-stroking color space to use for non stroking operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the fill color space established by the most recent cs or CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="color">The new color values to use for non stroking operations.</param>
        /// <param name="pattern">The colored tiling pattern to use for non stroking operations.</param>
        public void SetFillColorN(double[] color, PdfPattern pattern)
        {
            //cs colorSpaceResourceName scn value pattern_name scn

            if (color != null)
            {
                PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, color);
            }

            if (pattern != null)
            {
                string patternResourceName = m_graphcis.Container.AddPatternResource(pattern);
                PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, patternResourceName + " ");
            }

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "scn ");
        }

        /// <summary>
        /// Sets the stroking color and stroking color space to use for stroke operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the stroke color space established by the most recent CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="color">The new color values to use for stroke operations.</param>
        public void SetStrokeColorN(params double[] color)
        {
            SetStrokeColorN(color, null);
        }

        /// <summary>
        /// Sets the stroking color and stroking color space to use for stroke operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the stroke color space established by the most recent CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="pattern">The colored tiling pattern to use for stroke operations.</param>
        public void SetStrokeColorN(PdfPattern pattern)
        {
            SetStrokeColorN(null, pattern);
        }

        /// <summary>
        /// Sets the stroking color and stroking color space to use for stroke operation in a Separation, DeviceN, ICCBased, or 
        /// Pattern colorspace. For non Pattern colorspace, each operand must be a number between 0.0 (minimum intensity) and 1.0 
        /// (maximum intensity). The component color values should specify values in the stroke color space established by the most recent CS operator.
        /// For the Pattern colorspace you need to specify pattern name.
        /// </summary>
        /// <param name="color">The new color values to use for stroke operations.</param>
        /// <param name="pattern">The colored tiling pattern to use for stroke operations.</param>
        public void SetStrokeColorN(double[] color, PdfPattern pattern)
        {
            //cs colorSpaceResourceName SCN value pattern_name SCN

            if (color != null)
            {
                PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, color);
            }

            if (pattern != null)
            {
                string patternResourceName = m_graphcis.Container.AddPatternResource(pattern);
                PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, patternResourceName + " ");
            }

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "SCN ");
        }

        /// <summary>
        /// Sets the specified shading as current shading space.
        /// Major purpose of this operator is to provide filling of any area.
        /// To provide functionality, designed for filling of current path or current clipping area, in PDF shadings provides [cs cs_name scn pattern_name] operators.
        /// </summary>
        /// <param name="sh">The shading that will be drawn.</param>
        public void ShowShading(PdfShading sh)
        {
            if (sh == null) { throw new ArgumentNullException(nameof(sh)); }

            string shResourceName = m_graphcis.Container.AddShadingResource(sh);        

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, shResourceName + " sh ");
        }

        /// <summary>
        /// Moves to the start of next text line.
        /// </summary>             
        public void MoveToStartOfNextTextLine()
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "T* ");
        }

        /// <summary>
        /// Sets character spacing to be used when showing text strings.
        /// </summary>
        /// <param name="characterSpacing">The character spacing.</param>
        public void SetCharacterSpacing(double characterSpacing)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { characterSpacing });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tc ");
        }

        /// <summary>
        /// Moves to the start of the next line, offset from the start of the current line by (<paramref name="tx"/>, <paramref name="ty"/>).
        /// </summary>
        /// <param name="tx">The x offset from the start of the current line.</param>
        /// <param name="ty">The y offset from the start of the current line.</param>
        public void MoveTextPosition(double tx, double ty)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { tx, ty });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Td ");
        }

        /// <summary>
        /// Moves to the start of the next line, offset from the start of the current line by (<paramref name="tx"/>, <paramref name="ty"/>).
        /// And sets the leading to -ty.
        /// </summary>
        /// <param name="tx">The x offset from the start of the current line.</param>
        /// <param name="ty">The y offset from the start of the current line.</param>
        public void MoveTextPositionAndSetLeading(double tx, double ty)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { tx, ty });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "TD ");
        }

        /// <summary>
        /// Sets the text font to use for text painting operations.
        /// </summary>
        /// <param name="font">The PDF font.</param>
        /// <param name="size">The font size expressed in unscaled text space units.</param>
        public void SetTextFontAndSize(PdfFont font, double size)
        {
            if (font == null) { throw new ArgumentNullException(nameof(font)); }

            string fontResourceName = m_graphcis.Container.AddFontResource(font);

            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, fontResourceName + " ");
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { size });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tf ");
        }

        /// <summary>
        /// Shows the text string.
        /// </summary>
        /// <param name="text">The text to show.</param>
        public void ShowText(PdfCosBinaryString text)
        {
            if (text == null) { throw new ArgumentNullException(nameof(text)); }

            ControlResolver cache = new ControlResolver(0, m_graphcis.ContentStream.InternalStream, new WindowSerializer(), false);
            text.Save(cache, 0);
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tj ");
        }

        /// <summary>
        /// Shows the text string while allowing for individual glyph positioning, allows for manual kerning.
        /// </summary>
        /// <param name="textArray">Array of PdfCosBinaryString or PdfCosNumber objects.</param>
        public void ShowTextArray(PdfCosArray textArray)
        {
            if (textArray == null) { throw new ArgumentNullException(nameof(textArray)); }

            ControlResolver cache = new ControlResolver(0, m_graphcis.ContentStream.InternalStream, new WindowSerializer(), false);
            textArray.Save(cache, 0);
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "TJ ");
        }

        /// <summary>
        /// Sets text leading, vertical distance between the baselines of adjacent lines of text.
        /// Used by the <see cref="MoveToStartOfNextTextLine"/> operator. Measured in unscaled text space units.
        /// </summary>
        /// <param name="textLeading">The text leading.</param>
        public void SetTextLeading(double textLeading)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { textLeading });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "TL ");
        }

        /// <summary>
        /// Sets the text matrix.
        /// </summary>        
        /// <param name="a">The a component of the affine transformation matrix.</param>
        /// <param name="b">The b component of the affine transformation matrix.</param>
        /// <param name="c">The c component of the affine transformation matrix.</param>
        /// <param name="d">The d component of the affine transformation matrix.</param>
        /// <param name="e">The e component of the affine transformation matrix.</param>
        /// <param name="f">The f component of the affine transformation matrix.</param>
        public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { a, b, c, d, e, f });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tm ");
        }

        /// <summary>
        /// Sets the text rendering mode.
        /// </summary>
        /// <param name="textRenderingMode">The text rendering mode.</param>
        public void SetTextRendering(PdfTextRenderingMode textRenderingMode)
        {
            PluginSite.WriteIntegers(m_graphcis.ContentStream.InternalStream, new long[] { (int)textRenderingMode });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tr ");
        }

        /// <summary>
        /// Sets the text rise, measured in unscaled text space units.
        /// </summary>
        /// <param name="textRise">The text rise.</param>
        public void SetTextRise(double textRise)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { textRise });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Ts ");
        }

        /// <summary>
        /// Sets the word spacing used by the text show operators.
        /// <para/>
        /// The <paramref name="wordSpacing"/> parameter is a number expressed in unscaled text space units.
        /// <para/>
        /// Word spacing works the same way as character spacing, but applies only to the byte value 32, which is normally the code for the ASCII space character.
        /// </summary>
        /// <param name="wordSpacing">The word spacing.</param>
        public void SetWordSpacing(double wordSpacing)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { wordSpacing });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tw ");
        }

        /// <summary>
        /// Sets the horizontal scaling.
        /// <para/>
        /// The <paramref name="horizontalScaling"/> parameter is a number specifying the percentage of the normal width.
        /// 100 is the normal width, values less than 100 are condenced, values larger than 100 are expanded.
        /// </summary>
        /// <param name="horizontalScaling">The horizontal scaling.</param>
        public void SetTextHorizontalScaling(double horizontalScaling)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { horizontalScaling });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "Tz ");
        }

        /// <summary>
        /// Appends a cubic Bezier curve to the current path. The curve extends from the current point
        /// to the point (<paramref name="x3"/>, <paramref name="y3"/>), using the initial current point and <paramref name="x2"/>,
        /// <paramref name="y2"/>, <paramref name="x3"/>, and  <paramref name="y3"/> as the Bezier control points. The new current point is <paramref name="x3"/>, <paramref name="y3"/>.
        /// </summary>
        /// <param name="x2">The x coordinate of the second control point.</param>
        /// <param name="y2">The y coordinate of the second control point.</param>
        /// <param name="x3">The x coordinate of the ending point.</param>
        /// <param name="y3">The y coordinate of the ending point.</param>
        public void VCurveTo(double x2, double y2, double x3, double y3)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x2, y2, x3, y3 });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "v ");
        }

        /// <summary>
        /// Sets the width of the line to use in stroke operations.
        /// </summary>
        /// <param name="lineWidth">The linewidth to use in stroke operations.</param>
        public void SetLineWidth(double lineWidth)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { lineWidth });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "w ");
        }

        /// <summary>
        /// Modifies the current clipping path by intersecting it with the current path. If <paramref name="fillMode"/> is NonZeroWinding uses a nonzero
        /// winding number rule to determine what region lies inside the path, otherwise uses an even-odd rule.
        /// </summary>
        /// <param name="fillMode">The fill mode.</param>
        public void SetClipPath(PdfFillMode fillMode)
        {
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "W " : "W* ");
        }

        /// <summary>
        /// Appends a cubic Bezier curve to the current path. The curve extends from the current point
        /// to the point (<paramref name="x3"/>, <paramref name="y3"/>), using (<paramref name="x1"/>, <paramref name="y1"/>) and (<paramref name="x3"/>, <paramref name="y3"/>)
        /// as the Bezier control points.The new current point is (<paramref name="x3"/>, <paramref name="y3"/>).
        /// </summary>
        /// <param name="x1">The x coordinate of the first control point.</param>
        /// <param name="y1">The y coordinate of the first control point.</param>
        /// <param name="x3">The x coordinate of the ending point.</param>
        /// <param name="y3">The y coordinate of the ending point.</param>
        public void YCurveTo(double x1, double y1, double x3, double y3)
        {
            PluginSite.WriteReals((Stream)m_graphcis.ContentStream.InternalStream, new double[] { x1, y1, x3, y3 });
            PluginSite.WriteString(m_graphcis.ContentStream.InternalStream, "y ");
        }

    }
}
