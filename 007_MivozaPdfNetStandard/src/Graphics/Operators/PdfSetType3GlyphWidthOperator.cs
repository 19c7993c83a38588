using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Sets width information for the glyph of a Type 3 font.
	/// </summary>
	public class PdfSetType3GlyphWidthOperator : PdfContentStreamOperator
	{
        #region Private members
		private double m_wx;
        private double m_wy;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSetType3GlyphWidthOperator"/> class.
        /// </summary>
        public PdfSetType3GlyphWidthOperator()
            : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSetType3GlyphWidthOperator"/> class.
        /// </summary>
        /// <param name="wx">glyph width in X direction.</param>
        /// <param name="wy">glyph width in Y direction.</param>
        public PdfSetType3GlyphWidthOperator(double wx, double wy)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
		{
            m_wx = wx;
            m_wy = wy;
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
        #endregion

        /// <summary>
        /// Writes operator to specified stream
        /// </summary>
        /// <param name="stream">Stream to write operator data to.</param>
        internal override void WriteOperator(Stream stream)
        {
            PluginSite.WriteReals(stream, new double[] { m_wx, m_wy });
            base.WriteOperator(stream);
        }
	}
}
