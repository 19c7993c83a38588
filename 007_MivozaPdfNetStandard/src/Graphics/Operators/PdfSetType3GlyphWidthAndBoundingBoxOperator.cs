using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Sets width and bounding box information for the glyph of a Type 3 font.
	/// </summary>
	public class PdfSetType3GlyphWidthAndBoundingBoxOperator : PdfContentStreamOperator
	{
        #region Private members
		private double m_wx;
        private double m_wy;
        private double m_llx;
        private double m_lly;
        private double m_urx;
        private double m_ury;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSetType3GlyphWidthAndBoundingBoxOperator"/> class.
        /// </summary>
		public PdfSetType3GlyphWidthAndBoundingBoxOperator() : base( PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox )
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSetType3GlyphWidthAndBoundingBoxOperator"/> class.
        /// </summary>
        /// <param name="wx">glyph width in X direction.</param>
        /// <param name="wy">glyph width in Y direction.</param>
        /// <param name="llx">lower-left X coordinate of the glyph boundary.</param>
        /// <param name="lly">lower-left Y coordinate of the glyph boundary.</param>
        /// <param name="urx">upper-right X coordinate of the glyph boundary.</param>
        /// <param name="ury">upper-right Y coordinate of the glyph boundary.</param>
		public PdfSetType3GlyphWidthAndBoundingBoxOperator(double wx, double wy, double llx, double lly, double urx, double ury)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
		{
            m_wx = wx;
            m_wy = wy;
            m_llx = llx;
            m_lly = lly;
            m_urx = urx;
            m_ury = ury;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets glyph width in X direction.
        /// </summary>
        public double WX
        {
            get
            {
                return m_wx;
            }

            set
            {
                m_wx = value;
            }
        }

        /// <summary>
        /// Gets or sets glyph width in Y direction.
        /// </summary>
        public double WY
        {
            get
            {
                return m_wy;
            }

            set
            {
                m_wy = value;
            }
        }

        /// <summary>
        /// Gets or sets lower-left X coordinate of the glyph boundary.
        /// </summary>
        public double LLX
        {
            get
            {
                return m_llx;
            }

            set
            {
                m_llx = value;
            }
        }

        /// <summary>
        /// Gets or sets lower-left Y coordinate of the glyph boundary.
        /// </summary>
        public double LLY
        {
            get
            {
                return m_lly;
            }

            set
            {
                m_lly = value;
            }
        }

        /// <summary>
        /// Gets or sets upper-right X coordinate of the glyph boundary.
        /// </summary>
        public double URX
        {
            get
            {
                return m_urx;
            }

            set
            {
                m_urx = value;
            }
        }

        /// <summary>
        /// Gets or sets upper-right Y coordinate of the glyph boundary.
        /// </summary>
        public double URY
        {
            get
            {
                return m_ury;
            }

            set
            {
                m_ury = value;
            }
        }
        #endregion

        /// <summary>
        /// Writes operator to specified stream
        /// </summary>
        /// <param name="stream">Stream to write operator data to.</param>
        internal override void WriteOperator(Stream stream)
        {
            PluginSite.WriteReals(stream, new double[] { m_wx, m_wy, m_llx, m_lly, m_urx, m_ury });
            base.WriteOperator(stream);
        }
	}
}
