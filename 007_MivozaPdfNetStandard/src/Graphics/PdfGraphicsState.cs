using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// ********ATTENTION:********
    /// For most cases it is recommended to use corresponding methods of PdfGraphics class
    /// for changing graphics state parameters instead of directly setting PdfGraphicsState properties.
    /// See remarks.
    /// 
    /// Represents the collection of various values that characterize the current state of graphics environment.
    /// Provides an interface that allows setting and getting various graphics environment properies.
    /// 
    /// When you use PdfGraphics.PushState method the current state of graphics environment is stored.
    /// When you use PdfGraphics.PopState method the stored state of graphics environment is restored.
    /// 
    /// Graphics environment state in not directly represented in PDF document. Instead
    /// special operators are inserted into content stream of the page to set desired
    /// graphics environment state values.
    /// When state of the graphics environment changes a special method is called in PdfGraphics class
    /// to insert corresponding operators into content stream.
    /// If you insert operators directly into content stream yourself you will not be able
    /// to use PdfGraphicsState to automatically enforce consistent application of such operators.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfGraphicsState
    {
        #region PdfGraphicsState(...)

        /// <summary>
        /// Constructs a PdfGraphicsState object with default values.
        /// </summary>
        public PdfGraphicsState()
        {
            //graphics state fields
            //defaults from 8.4.1
            m_strokeColorSpace = new PdfGrayColorSpace();
            m_strokeColorSpaceID = "/DeviceGray";
            m_strokePatternColorID = "";
            m_strokeColor = new double[1] { 0 };

            m_fillColorSpace = new PdfGrayColorSpace();
            m_fillColorSpaceID = "/DeviceGray";
            m_fillPatternColorID = "";
            m_fillColor = new double[1] { 0 };

            m_strokeAlpha = 1;
            m_fillAlpha = 1;

            m_lineWidth = 1;
            m_lineCap = PdfLineCap.Flat;
            m_lineJoin = PdfLineJoin.Miter;
            m_dashPhase = 0;
            m_dashPattern = null;
            m_miterLimit = 10;

            m_ctm = new PdfMatrix();

            //Text State Parameters
            m_tm = new PdfMatrix();
            m_tlm = new PdfMatrix();
            m_characterSpacing = 0;
            m_wordSpacing = 0;
            m_horizontalScaling = 1;
            m_textLeading = 0;
            m_textRenderingMode = Text.PdfTextRenderingMode.FillText;
            m_textRise = 0;
            m_fontSize = 0;
            m_fontDictionaryID = "";
            m_fontDictionary = null;

            //other fields

            m_clipDepth = 0;
            m_blendMode = PdfBlendMode.Normal;
            m_extGStateName = "";
            
            m_pathVisualObject = null;
        }

        /// <summary>
        /// Constructs a PdfGraphicsState object as a copy of
        /// another graphics state.
        /// </summary>
        /// <param name="source">
        /// Graphics state containing values that are used to initialize
        /// this object.
        /// </param>
        public PdfGraphicsState(PdfGraphicsState source)
        {
            //graphics state
            m_strokeColorSpace = source.StrokeColorSpace;
            m_strokeColorSpaceID = source.StrokeColorSpaceID;
            m_strokePatternColorID = source.StrokePatternColorID;
            if (source.StrokeColor != null)
            {
                m_strokeColor = (double[])source.StrokeColor.Clone();
            }

            m_fillColorSpace = source.FillColorSpace;
            m_fillColorSpaceID = source.FillColorSpaceID;
            m_fillPatternColorID = source.FillPatternColorID;
            if (source.FillColor != null)
            {
                m_fillColor = (double[])source.FillColor.Clone();
            }

            m_strokeAlpha = source.StrokeAlpha;
            m_fillAlpha = source.FillAlpha;

            m_lineWidth = source.LineWidth;
            m_lineCap = source.LineCap;
            m_lineJoin = source.LineJoin;
            m_dashPhase = source.DashPhase;
            if (source.DashPattern != null)
            {
                m_dashPattern = (double[])source.DashPattern.Clone();
            }
            m_miterLimit = source.MiterLimit;

            m_ctm = new PdfMatrix(source.CTM);

            //Text State Parameters
            m_tm = new PdfMatrix(source.Tm);
            m_tlm = new PdfMatrix(source.Tlm);
            m_characterSpacing = source.CharacterSpacing;
            m_wordSpacing = source.WordSpacing;
            m_horizontalScaling = source.HorizontalScaling;
            m_textLeading = source.TextLeading;
            m_textRenderingMode = source.TextRenderingMode;
            m_textRise = source.TextRise;

            m_fontSize = source.FontSize;
            m_fontDictionaryID = source.FontDictionaryID;
            m_fontDictionary = source.FontDictionary;

            //other states
            m_clipDepth = source.ClipDepth;
            m_blendMode = source.BlendMode;
            m_extGStateName = source.ExtGStateName;
            m_pathVisualObject = source.m_pathVisualObject;
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets or sets current visual object.
        /// </summary>
        internal PdfPathVisualObject ClippingPath
        {
            get { return m_pathVisualObject; }
            set { m_pathVisualObject = value; }
        }

        /// <summary>
        /// Gets or sets the name of the ExtGState resource for this state.
        /// </summary>
        internal string ExtGStateName
        {
            get { return m_extGStateName; }
            set { m_extGStateName = value; }
        }

        #endregion

        #region StrokeColor, etc.

        /// <summary>
        /// Gets or sets stroking paint color.
        /// </summary>
        public virtual double[] StrokeColor
        {
            get { return m_strokeColor; }
            set { m_strokeColor = value; }
        }

        /// <summary>
        /// Gets or sets stroking paint color space.
        /// </summary>
        public PdfColorSpace StrokeColorSpace
        {
            get { return m_strokeColorSpace; }
            set { m_strokeColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets the id of pattern color for stroking paint in the local
        /// resources dictionary.
        /// </summary>
        public string StrokePatternColorID
        {
            get { return m_strokePatternColorID; }
            set { m_strokePatternColorID = value; }
        }

        /// <summary>
        /// Gets or sets the id of color space for stroking paint in the local
        /// resources dictionary.
        /// </summary>
        public string StrokeColorSpaceID
        {
            get { return m_strokeColorSpaceID; }
            set { m_strokeColorSpaceID = value; }
        }

        /// <summary>
        /// Gets or sets filling paint color.
        /// </summary>
        public virtual double[] FillColor
        {
            get { return m_fillColor; }
            set { m_fillColor = value; }
        }

        /// <summary>
        /// Gets or sets filling paint color space.
        /// </summary>
        public PdfColorSpace FillColorSpace
        {
            get { return m_fillColorSpace; }
            set { m_fillColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets the id of pattern color for filling paint in the local
        /// resources dictionary.
        /// </summary>
        public string FillPatternColorID
        {
            get { return m_fillPatternColorID; }
            set { m_fillPatternColorID = value; }
        }

        /// <summary>
        /// Gets or sets the id of color space for filling paint in the local
        /// resources dictionary.
        /// </summary>
        public string FillColorSpaceID
        {
            get { return m_fillColorSpaceID; }
            set { m_fillColorSpaceID = value; }
        }

        /// <summary>
        /// Gets or sets line width.
        /// </summary>
        public double LineWidth
        {
            get { return m_lineWidth; }
            set { m_lineWidth = value; }
        }

        /// <summary>
        /// Gets or sets miter limit.
        /// </summary>
        public double MiterLimit
        {
            get { return m_miterLimit; }
            set { m_miterLimit = value; }
        }

        /// <summary>
        /// Gets or sets line cap.
        /// </summary>
        public PdfLineCap LineCap
        {
            get { return m_lineCap; }
            set { m_lineCap = value; }
        }

        /// <summary>
        /// Gets or sets line join.
        /// </summary>
        public PdfLineJoin LineJoin
        {
            get { return m_lineJoin; }
            set { m_lineJoin = value; }
        }

        /// <summary>
        /// Gets or sets blend mode.
        /// </summary>
        public PdfBlendMode BlendMode
        {
            get { return m_blendMode; }
            set { m_blendMode = value; }
        }

        /// <summary>
        /// Gets or sets stroking alpha.
        /// </summary>
        public double StrokeAlpha
        {
            get { return m_strokeAlpha; }
            set { m_strokeAlpha = value; }
        }

        /// <summary>
        /// Gets or sets filling alpha.
        /// </summary>
        public double FillAlpha
        {
            get { return m_fillAlpha; }
            set { m_fillAlpha = value; }
        }

        /// <summary>
        /// Gets or sets the dash phase within dash pattern.
        /// </summary>
        public double DashPhase
        {
            get { return m_dashPhase; }
            set { m_dashPhase = value; }
        }

        /// <summary>
        /// Gets or sets the dash pattern.
        /// </summary>
        public double[] DashPattern
        {
            get { return m_dashPattern; }
            set { m_dashPattern = value; }
        }

        /// <summary>
        /// Gets or sets current transformation matrix.
        /// </summary>
        public PdfMatrix CTM
        {
            get { return m_ctm; }
            set { m_ctm = value; }
        }

        /// <summary>
        /// Gets or sets current text matrix.
        /// </summary>
        public PdfMatrix Tm
        {
            get { return m_tm; }
            set { m_tm = value; }
        }

        /// <summary>
        /// Gets or sets text line matrix.
        /// </summary>
        public PdfMatrix Tlm
        {
            get { return m_tlm; }
            set { m_tlm = value; }
        }

        /// <summary>
        /// Gets or sets character spacing in text fragments.
        /// </summary>
        public double CharacterSpacing
        {
            get { return m_characterSpacing; }
            set { m_characterSpacing = value; }
        }

        /// <summary>
        /// Gets or sets word spacing in text fragments.
        /// </summary>
        public double WordSpacing
        {
            get { return m_wordSpacing; }
            set { m_wordSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal scale factor in text fragments.
        /// </summary>
        public double HorizontalScaling
        {
            get { return m_horizontalScaling; }
            set { m_horizontalScaling = value; }
        }

        /// <summary>
        /// Text leading parameter, measured in unscaled text space units.
        /// It is used by the Td, TD, T*, ' and " operators.
        /// </summary>
        public double TextLeading
        {
            get { return m_textLeading; }
            set { m_textLeading = value; }
        }

        /// <summary>
        /// Gets or sets text rendering mode.
        /// </summary>
        public Text.PdfTextRenderingMode TextRenderingMode
        {
            get { return m_textRenderingMode; }
            set { m_textRenderingMode = value; }
        }

        /// <summary>
        /// Gets or sets text rise.
        /// </summary>
        public double TextRise
        {
            get { return m_textRise; }
            set { m_textRise = value; }
        }

        /// <summary>
        /// Gets or sets font dictionary.
        /// </summary>
        public PdfCosDictionary FontDictionary
        {
            get { return m_fontDictionary; }
            set { m_fontDictionary = value; }
        }

        /// <summary>
        /// Gets or sets font size.
        /// </summary>
        public double FontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        /// <summary>
        /// Gets or sets font id from the font resources dictionary.
        /// </summary>
        public string FontDictionaryID
        {
            get { return m_fontDictionaryID; }
            set { m_fontDictionaryID = value; }
        }

        /// <summary>
        /// Gets or sets the depth of clip. Specifies the number of clipping
        /// paths applied in this context.
        /// </summary>
        public int ClipDepth
        {
            get { return m_clipDepth; }
            set { m_clipDepth = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Compares this PdfPen properties and state arguments and
        /// inserts PDF operators of painting color, line width etc. to page content stream
        /// to reflect PdfPen state.
        /// </summary>
        /// <param name="pageContentStream">
        /// Page content stream to write operators to.
        /// </param>
        /// <param name="pen">
        /// PdfPen to compare with current graphics state.
        /// </param>
        /// <param name="pageContext">
        /// Stream container object to obtain string representation of objects.
        /// </param>
        internal void Apply(Stream pageContentStream, PdfPen pen, PdfContentStreamContainer pageContext)
        {
            if (pen == null)
            {
                return;
            }
            if (pen.Color != null)
            {
                string savedColorSpaceID = "";
                string savedPatternID = null;
                double[] hatchPatternwPaintColorComponents = null;
                if (pen.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
                {
                    PdfPattern pattern = (pen.Color.ColorSpace as PdfPatternColorSpace).Pattern;
                    if (pattern is PdfUncoloredTilingPattern)
                    {
                        PdfPatternPen patternPen = pen as PdfPatternPen;
                        if (patternPen.UncoloredPatternPaintColor == null)
                        {
                            throw new ArgumentException("The pattern pen uses an uncolored pattern but it does not specify a color for painting the pattern.");
                        }
                        hatchPatternwPaintColorComponents = patternPen.UncoloredPatternPaintColor.Components;
                        string paletteColorSpaceID = pageContext.AddColorSpaceResource(patternPen.UncoloredPatternPaintColor.ColorSpace);
                        savedColorSpaceID = pageContext.AddColorSpaceResource(pen.Color.ColorSpace);
                        (pen.Color.ColorSpace as PdfPatternColorSpace).ColorSpaceArray[1] = new PdfCosName(paletteColorSpaceID);
                    }
                    else
                    {
                        savedColorSpaceID = "/Pattern";
                    }
                    savedPatternID = pageContext.AddPatternResource(pattern);
                }
                else
                {
                    savedColorSpaceID = pageContext.AddColorSpaceResource(pen.Color.ColorSpace);
                }
                if (savedPatternID != null || !pen.Color.ColorSpace.Equals(m_strokeColorSpace) || !pen.Color.HasComponents(m_strokeColor))
                {
                    if (!pen.Color.ColorSpace.Equals(m_strokeColorSpace))
                    {
                        ActionSet.SetStrokeColorSpace(pageContentStream, savedColorSpaceID);
                    }
                    m_strokeColor = pen.Color.Components;
                    m_strokeColorSpace = pen.Color.ColorSpace;
                    if (savedPatternID == null)
                    {
                        ActionSet.SetStrokeColor(pageContentStream, m_strokeColorSpace, m_strokeColor, 0, m_strokeColor.Length);
                    }
                    else
                    {
                        if (hatchPatternwPaintColorComponents == null)
                        {
                            ActionSet.SetStrokeColorN(pageContentStream, m_strokeColorSpace, savedPatternID, null, 0, 0);
                        }
                        else
                        {
                            ActionSet.SetStrokeColorN(pageContentStream, m_strokeColorSpace, savedPatternID, hatchPatternwPaintColorComponents, 0, hatchPatternwPaintColorComponents.Length);
                        }
                    }
                }
            }

            if (pen.Width != m_lineWidth)
            {
                m_lineWidth = pen.Width;
                ActionSet.SetLineWidth(pageContentStream, m_lineWidth);
            }
            if (pen.LineCap != m_lineCap)
            {
                m_lineCap = pen.LineCap;
                ActionSet.SetLineCap(pageContentStream, (int)m_lineCap);
            }
            if (pen.LineJoin != m_lineJoin)
            {
                m_lineJoin = pen.LineJoin;
                ActionSet.SetLineJoin(pageContentStream, (int)m_lineJoin);
            }
            if (pen.DashOffset != m_dashPhase || pen.DashPattern != m_dashPattern)
            {
                m_dashPhase = pen.DashOffset;
                m_dashPattern = pen.DashPattern != null ? (double[])pen.DashPattern.Clone() : null;
                ActionSet.SetLineDashPattern(pageContentStream, m_dashPattern, m_dashPhase);
            }
        }

        /// <summary>
        /// Compares this PdfBrush color space and pattern color space (if any) and
        /// inserts PDF operators of painting color, color space to page content stream
        /// to reflect PdfBrush color state.
        /// </summary>
        /// <param name="pageContentStream">
        /// Page content stream to write operators to.
        /// </param>
        /// <param name="brush">
        /// PdfBrush to compare with current graphics state.
        /// </param>
        /// <param name="pageContext">
        /// Stream container object to obtain string representation of objects.
        /// </param>
        internal void Apply(Stream pageContentStream, PdfBrush brush, PdfContentStreamContainer pageContext)
        {
            if (brush == null || brush.Color == null)
            {
                return;
            }
            string savedColorSpaceID = "";
            string savedPatternID = null;
            double[] hatchPatternwPaintColorComponents = null;
            if (brush.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                PdfPattern pattern = (brush.Color.ColorSpace as PdfPatternColorSpace).Pattern;
                if (pattern is PdfUncoloredTilingPattern)
                {
                    PdfPatternBrush patternBrush = brush as PdfPatternBrush;
                    if (patternBrush.UncoloredPatternPaintColor == null)
                    {
                        throw new ArgumentException("The pattern brush uses an uncolored pattern but it does not specify a color for painting the pattern.");
                    }
                    hatchPatternwPaintColorComponents = patternBrush.UncoloredPatternPaintColor.Components;
                    string paletteColorSpaceID = pageContext.AddColorSpaceResource(patternBrush.UncoloredPatternPaintColor.ColorSpace);
                    savedColorSpaceID = pageContext.AddColorSpaceResource(brush.Color.ColorSpace);
                    (brush.Color.ColorSpace as PdfPatternColorSpace).ColorSpaceArray[1] = new PdfCosName(paletteColorSpaceID);
                }
                else
                {
                    savedColorSpaceID = "/Pattern";
                }
                savedPatternID = pageContext.AddPatternResource(pattern);
            }
            else
            {
                savedColorSpaceID = pageContext.AddColorSpaceResource(brush.Color.ColorSpace);
            }
            // a pattern, or another colour space with the same components, is a different colour
            if (savedPatternID != null || !brush.Color.ColorSpace.Equals(m_fillColorSpace) || !brush.Color.HasComponents(m_fillColor))
            {
                if (!brush.Color.ColorSpace.Equals(m_fillColorSpace))
                {
                    ActionSet.SetFillColorSpace(pageContentStream, savedColorSpaceID);
                }
                m_fillColor = brush.Color.Components;
                m_fillColorSpace = brush.Color.ColorSpace;
                if (savedPatternID == null)
                {
                    ActionSet.SetFillColor(pageContentStream, m_fillColorSpace, m_fillColor, 0, m_fillColor.Length);
                }
                else
                {
                    if (hatchPatternwPaintColorComponents == null)
                    {
                        ActionSet.SetFillColorN(pageContentStream, m_fillColorSpace, savedPatternID, null, 0, 0);
                    }
                    else
                    {
                        ActionSet.SetFillColorN(pageContentStream, m_fillColorSpace, savedPatternID, hatchPatternwPaintColorComponents, 0, hatchPatternwPaintColorComponents.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Get font name from state.
        /// </summary>
        /// <returns>The font name or empty string.</returns>
        internal string GetFontName()
        {
            string fontName = "";
            if (m_fontDictionary != null)
            {
                fontName = m_fontDictionary.GetKeyValueAsString("/BaseFont", "");
                int indexOf = fontName.IndexOf("+");
                if (indexOf >= 0)
                {
                    fontName = fontName.Substring(indexOf + 1);
                }
                else if (fontName.StartsWith("/"))
                {
                    fontName = fontName.Substring(1);
                }
            }
            return fontName;
        }

        #endregion

        #region private fields

        // graphics state
        private PdfColorSpace m_strokeColorSpace;
        private PdfColorSpace m_fillColorSpace;
        private string m_strokeColorSpaceID;
        private string m_strokePatternColorID;
        private string m_fillColorSpaceID;
        private string m_fillPatternColorID;
        private double[] m_strokeColor;
        private double[] m_fillColor;
        private double m_strokeAlpha;
        private double m_fillAlpha;

        private double m_lineWidth;
        private PdfLineCap m_lineCap;
        private PdfLineJoin m_lineJoin;
        private double m_dashPhase;
        private double[] m_dashPattern;
        private double m_miterLimit;

        private PdfMatrix m_ctm;

        //Text State Parameters
        private PdfMatrix m_tm;
        private PdfMatrix m_tlm;
        private double m_characterSpacing;
        private double m_wordSpacing;
        private double m_horizontalScaling;
        private double m_textLeading;
        private Text.PdfTextRenderingMode m_textRenderingMode;
        private double m_textRise;

        private double m_fontSize;
        private string m_fontDictionaryID;
        private PdfCosDictionary m_fontDictionary;
        private int m_clipDepth;

        // param indicating blend mode
        private PdfBlendMode m_blendMode;
        private string m_extGStateName;

        //visual object
        private PdfPathVisualObject m_pathVisualObject;

        #endregion
    }
}
