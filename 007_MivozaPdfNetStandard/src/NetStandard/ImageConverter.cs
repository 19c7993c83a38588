/*
 * A text block that carries one extra character along with its text, which copies and split pieces
 * keep.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class ImageConverter : PdfFormattedTextBlock
	{
		private char m_prefixSequence;

		internal ImageConverter()
			: base("")
		{
		}

		internal ImageConverter(string text)
			: base(text)
		{
		}

		internal ImageConverter(string text, PdfFont font)
			: base(text, font)
		{
		}

		internal ImageConverter(ImageConverter source)
			: base(source)
		{
			m_prefixSequence = source.m_prefixSequence;
		}

		internal char PrefixSequence
		{
			get
			{
				return m_prefixSequence;
			}

			set
			{
				m_prefixSequence = value;
			}
		}

		/// <summary>
		/// The copy constructor carries PrefixSequence and whatever the base copy holds, so only
		/// the text changes; Substring throws if start or length run past the text.
		/// </summary>
		internal override PdfFormattedTextBlock SubBlock(int start, int length)
		{
			return new ImageConverter(this) { Text = Text.Substring(start, length) };
		}
	}
}
