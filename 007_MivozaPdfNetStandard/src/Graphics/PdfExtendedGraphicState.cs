using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF extended graphic state dictionary and contains graphics states associated with that dictionary.
	/// </summary>
	public class PdfExtendedGraphicState
	{
        private PdfCosDictionaryContainer m_cosDictionaryContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfExtendedGraphicState"/> class.
        /// Creates an empty extended graphics state.
        /// </summary>
        public PdfExtendedGraphicState() : this(new PdfCosDictionaryContainer())
        {
            m_cosDictionaryContainer[PdfNames.Type] = PdfNames.ExtGState;
        }

        internal PdfExtendedGraphicState(PdfCosDictionaryContainer cosDictionaryContainer)
        {
            m_cosDictionaryContainer = cosDictionaryContainer;
        }

        internal PdfCosDictionaryContainer CosDictionaryContainer
        {
            get { return m_cosDictionaryContainer; }
            set { m_cosDictionaryContainer = value; }
        }

        /// <summary>
        /// Gets the underlying cos dictionary.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get { return m_cosDictionaryContainer; }
        }

        /// <summary>
        /// Gets or sets the stroking overprint.
        /// Default value is <see langword="false"/>.
        /// </summary>
        public bool StrokeOverprint
        {
            get { return m_cosDictionaryContainer.GetKeyValueAsBool("/OP", false); }
            set { m_cosDictionaryContainer[PdfNames.OP] = new PdfCosBoolean(value); }
        }

        /// <summary>
        /// Gets or sets the nonstroking overprint.
        /// Default value is <see langword="false"/>.
        /// </summary>
        public bool FillOverprint
        {
            get { return m_cosDictionaryContainer.GetKeyValueAsBool("/op", false); }
            set { m_cosDictionaryContainer[PdfNames.op] = new PdfCosBoolean(value); }
        }

        /// <summary>
        /// Gets or sets the overprint mode.
        /// Default value is 0.
        /// </summary>
        public int OverprintMode
        {
            get { return m_cosDictionaryContainer.GetKeyValueAsInt("/OPM", 0); }
            set { m_cosDictionaryContainer[PdfNames.OPM] = new PdfCosNumber((double)value); }
        }

        /// <summary>
        /// Gets or sets the current blend mode to be used in the transparent imaging model.
        /// Default value is <see cref="PdfBlendMode.None"/>.
        /// </summary>
        public PdfBlendMode BlendMode
        {
            get 
            {
                PdfBlendMode result = PdfBlendMode.None;

                string blendModeName = m_cosDictionaryContainer.GetKeyValueAsString("/BM", "/None");

                if (blendModeName == "/Normal")
                {
                    result = PdfBlendMode.Normal;
                }
                else if (blendModeName == "/Multiply")
                {
                    result = PdfBlendMode.Multiply;
                }
                else if (blendModeName == "/Screen")
                {
                    result = PdfBlendMode.Screen;
                }
                else if (blendModeName == "/Overlay")
                {
                    result = PdfBlendMode.Overlay;
                }
                else if (blendModeName == "/Darken")
                {
                    result = PdfBlendMode.Darken;
                }
                else if (blendModeName == "/Lighten")
                {
                    result = PdfBlendMode.Lighten;
                }
                else if (blendModeName == "/ColorBurn")
                {
                    result = PdfBlendMode.ColorBurn;
                }
                else if (blendModeName == "/ColorDodge")
                {
                    result = PdfBlendMode.ColorDodge;
                }
                else if (blendModeName == "/HardLight")
                {
                    result = PdfBlendMode.HardLight;
                }
                else if (blendModeName == "/SoftLight")
                {
                    result = PdfBlendMode.SoftLight;
                }
                else if (blendModeName == "/Difference")
                {
                    result = PdfBlendMode.Difference;
                }
                else if (blendModeName == "/Exclusion")
                {
                    result = PdfBlendMode.Exclusion;
                }
                else if (blendModeName == "/Hue")
                {
                    result = PdfBlendMode.Hue;
                }
                else if (blendModeName == "/Saturation")
                {
                    result = PdfBlendMode.Saturation;
                }
                else if (blendModeName == "/Color")
                {
                    result = PdfBlendMode.Color;
                }
                else if (blendModeName == "/Luminosity")
                {
                    result = PdfBlendMode.Luminosity;
                }

                return result;
            }

            set
            {
                if (value == PdfBlendMode.None)
                {
                    m_cosDictionaryContainer[PdfNames.BM] = null;
                }
                else
                {
                    m_cosDictionaryContainer[PdfNames.BM] = new PdfCosName("/" + value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current stroking alpha constant, specifing the constant shape or constant opacity
        /// value to be used for stroking operations in the transparent imaging model.
        /// </summary>
        public double StrokeAlpha
        {
            get { return m_cosDictionaryContainer.GetKeyValueAsNumber("/CA", 1); }
            set 
            {
                if (value == -1)
                {
                    m_cosDictionaryContainer[PdfNames.CA] = null;
                    return;
                }
                if (value < 0) { value = 0; }
                if (value > 1) { value = 1; }

                m_cosDictionaryContainer[PdfNames.CA] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the current nonstroking alpha constant, specifing the constant shape or constant opacity
        /// value to be used for nonstroking operations in the transparent imaging model.
        /// </summary>
        public double FillAlpha
        {
            get { return m_cosDictionaryContainer.GetKeyValueAsNumber("/ca", 1); }
            set 
            {
                if (value == -1)
                {
                    m_cosDictionaryContainer[PdfNames.ca] = null;
                    return;
                }
                if (value < 0) { value = 0; }
                if (value > 1) { value = 1; }

                m_cosDictionaryContainer[PdfNames.ca] = new PdfCosNumber(value);
            }
        }
    }
}
