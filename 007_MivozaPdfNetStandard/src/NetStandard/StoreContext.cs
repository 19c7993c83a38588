/*
 * One wrapped line of a formatted paragraph: the blocks placed on it, flags for its place in the
 * paragraph, its x offset and the width it may fill. Line breaking fills Blocks and sets the flags
 * and ComputedWidth, then MergeBlocks joins neighbouring blocks and ComputeX positions the line.
 * Width, Height and Decent are worked out from the current blocks on every read.
 */
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class StoreContext
	{
		private PdfFormattedBlockCollection m_blocks;
		private bool m_lineEnd;
		private bool m_paragraphEnd;
		private bool m_paragraphBeginning;
		private PdfFormattedParagraph m_sourceParagraph;
		private double m_x;
		private double m_width;

		internal StoreContext()
		{
			m_blocks = new PdfFormattedBlockCollection();
		}

		internal PdfFormattedBlockCollection Blocks => (m_blocks);

		internal double Width
		{
			get
			{
				double width = 0.0;
				for (int i = 0; i < m_blocks.Count; ++i)
				{
					width += m_blocks[i].Width;
				}

				return width;
			}
		}

		internal double Decent
		{
			get
			{
				double decent = 0.0;
				for (int i = 0; i < m_blocks.Count; ++i)
				{
					decent = System.Math.Max(decent, m_blocks[i].Decent);
				}

				return decent;
			}
		}

		/// <summary>
		/// Line height is the tallest block, not a sum; an empty line gives 0.
		/// </summary>
		internal double Height
		{
			get
			{
				double height = 0.0;
				for (int i = 0; i < m_blocks.Count; ++i)
				{
					height = System.Math.Max(height, m_blocks[i].Height);
				}

				return height;
			}
		}

		internal bool IsLineEnd
		{
			get
			{
				return m_lineEnd;
			}

			set
			{
				m_lineEnd = value;
			}
		}

		internal bool IsParagraphEnd
		{
			get
			{
				return m_paragraphEnd;
			}

			set
			{
				m_paragraphEnd = value;
			}
		}

		internal bool IsParagraphBeginning
		{
			get
			{
				return m_paragraphBeginning;
			}

			set
			{
				m_paragraphBeginning = value;
			}
		}

		internal PdfFormattedParagraph SourceParagraph
		{
			get
			{
				return m_sourceParagraph;
			}

			set
			{
				m_sourceParagraph = value;
			}
		}

		internal double X
		{
			get
			{
				return m_x;
			}

			set
			{
				m_x = value;
			}
		}

		internal double ComputedWidth
		{
			get
			{
				return m_width;
			}

			set
			{
				m_width = value;
			}
		}

		/// <summary>
		/// Example: width 100, left indent 10, right indent 0, first-line indent 5, right aligned,
		/// line width 60: the first line gets x = 10 + 5 + (90 - 60) = 45.
		/// </summary>
		internal static double ComputeX(StoreContext block, double width)
		{
			double bulletIndent;

			//most cases
			if (block.SourceParagraph.Bullet == null || block.IsParagraphBeginning)
			{
				// A first line holds the bullet as its own first block, so only the lines after it
				// are shifted by the bullet width, to sit under the text.
				bulletIndent = 0;
			}
			else
			{
				bulletIndent = block.SourceParagraph.Bullet.Width;
			}

			// * update paragraph width by subtracting indentations 
			double modWidth = width - block.SourceParagraph.LeftIndentation - block.SourceParagraph.RightIndentation - bulletIndent;

			// - update x by adding left indentation
			double x2 = block.SourceParagraph.LeftIndentation + bulletIndent;

			// * if line is starting then modify line x by adding first line indentation to paragraph left indentation
			if (block.IsParagraphBeginning)
			{
				if (block.SourceParagraph.FirstLineIndent >= 0)
				{
					x2 += block.SourceParagraph.FirstLineIndent;
				}
			}

			// * if this is not first line and first line indent is negative, we subtract it
			if (block.IsParagraphBeginning == false)
			{
				if (block.SourceParagraph.FirstLineIndent < 0)
				{
					// Subtracting a negative indent moves later lines right, so the first line
					// hangs to the left of them.
					x2 -= block.SourceParagraph.FirstLineIndent;
				}
			}

			// * align paragraph block
			if (block.SourceParagraph.HorizontalAlign == Graphics.PdfStringHorizontalAlign.Center)
			{
				x2 += (modWidth - block.Width) / 2.0;
			}
			else if (block.SourceParagraph.HorizontalAlign == Graphics.PdfStringHorizontalAlign.Right)
			{
				x2 += modWidth - block.Width;
			}

			return x2;
		}


		/// <summary>
		/// When block i absorbs block j, j is removed and i is tried again with its new neighbour,
		/// so a run of mergeable blocks becomes one block; a failed merge moves on to the next
		/// pair.
		/// </summary>
		internal void MergeBlocks()
		{
			int i = 0;
			int j = 1;

			while (j < this.m_blocks.Count)
			{
				if (this.m_blocks[i].TryMerge(this.m_blocks[j]))
				{
					this.m_blocks[i].Merge(this.m_blocks[j]);
					this.m_blocks.RemoveAt(j);
				}
				else
				{
					i++;
					j = i + 1;
				}
			}
		}
	}
}
