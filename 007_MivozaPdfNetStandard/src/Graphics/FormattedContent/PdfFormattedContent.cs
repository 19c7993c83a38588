using System;
using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Represents complex, multiple paragraph, formatted content.
	/// </summary>
	public class PdfFormattedContent
	{
		private PdfFormattedParagraphCollection m_paragraphs;
		private GroupSerializer m_unfittedBlocks;
		private double m_wrapWidth;
		private bool m_isSplited;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent"/> class.
		/// </summary>
		public PdfFormattedContent()
		{
			m_paragraphs = new PdfFormattedParagraphCollection();
			m_wrapWidth = -1;
		}
			
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent"/> class.
		/// </summary>
		/// <param name="text">Text to show.</param>
		public PdfFormattedContent(string text)
			: this()
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			m_paragraphs.Add(new PdfFormattedParagraph(text));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent"/> class.
		/// </summary>
		/// <param name="source">Source object with data to copy from.</param>
		public PdfFormattedContent(PdfFormattedContent source)
		{
			m_paragraphs = new PdfFormattedParagraphCollection();
			for (int i = 0; i < source.m_paragraphs.Count; ++i)
			{
				m_paragraphs.Add(new PdfFormattedParagraph(source.m_paragraphs[i]));
			}

			m_wrapWidth = -1;
		}

		#region Public Properties
		/// <summary>
		/// Gets collection of formatted paragraphs.
		/// </summary>
		public PdfFormattedParagraphCollection Paragraphs
		{
			get
			{
				return m_paragraphs;
			}
		}	

		/// <summary>
		/// Returns height of content computed with Wrap(double w) method.
		/// </summary>
		public double Height
		{
			get
			{
				if (m_wrapWidth < 0)
				{
					throw new InvalidOperationException("The Height property can be read after the Wrap method has been called with a specific width.");
				}

				double height = 0.0;
				for (int i = 0; i < m_unfittedBlocks.Count; ++i)
				{
					if (m_unfittedBlocks[i].IsParagraphBeginning)
					{
						height += m_unfittedBlocks[i].SourceParagraph.SpacingBefore;
					}

					if (i == 0 || m_unfittedBlocks[i].IsParagraphBeginning)
					{
						height += m_unfittedBlocks[i].Height;
					}
					else
					{
						switch (m_unfittedBlocks[i].SourceParagraph.LineSpacingMode)
						{
							case PdfFormattedParagraphLineSpacing.Single:
								height += m_unfittedBlocks[i].Height;
								break;

							case PdfFormattedParagraphLineSpacing.Exact:
								height += m_unfittedBlocks[i].SourceParagraph.LineSpacing;
								break;

							case PdfFormattedParagraphLineSpacing.Multiple:
								height += m_unfittedBlocks[i].Height * m_unfittedBlocks[i].SourceParagraph.LineSpacing;
								break;
						}
					}

					if (m_unfittedBlocks[i].IsParagraphEnd)
					{
						height += m_unfittedBlocks[i].SourceParagraph.SpacingAfter;
					}
				}

				return height;
			}
		}
 
		/// <summary>
		/// Returns double array of paragraph heights,
		/// for content computed with Wrap(double w) method.
		/// </summary>
		public double[] ParagraphHeights
		{
			get
			{
				if (m_wrapWidth < 0)
				{
					throw new InvalidOperationException("The ParagraphHeights property can be read after the Wrap method has been called with a specific width.");
				}

				double[] heights = new double[CountParagraphsInLines()];

				int currentParagraphIndex = -1;
				for (int i = 0; i < m_unfittedBlocks.Count; ++i)
				{
					if (m_unfittedBlocks[i].IsParagraphBeginning || i == 0)
					{
						currentParagraphIndex++;
						heights[currentParagraphIndex] += m_unfittedBlocks[i].SourceParagraph.SpacingBefore;
					}

					if (m_unfittedBlocks[i].IsParagraphBeginning || i == 0)
					{
						heights[currentParagraphIndex] += m_unfittedBlocks[i].Height;
					}
					else
					{
						switch (m_unfittedBlocks[i].SourceParagraph.LineSpacingMode)
						{
							case PdfFormattedParagraphLineSpacing.Single:
								heights[currentParagraphIndex] += m_unfittedBlocks[i].Height;
								break;

							case PdfFormattedParagraphLineSpacing.Exact:
								heights[currentParagraphIndex] += m_unfittedBlocks[i].SourceParagraph.LineSpacing;
								break;

							case PdfFormattedParagraphLineSpacing.Multiple:
								heights[currentParagraphIndex] += m_unfittedBlocks[i].Height * m_unfittedBlocks[i].SourceParagraph.LineSpacing;
								break;
						}
					}

					if (m_unfittedBlocks[i].IsParagraphEnd)
					{
						heights[currentParagraphIndex] += m_unfittedBlocks[i].SourceParagraph.SpacingAfter;
					}
				}

				return heights;
			}
		}
		#endregion

		#region Internal properties
		internal GroupSerializer FittedBlocks
		{
			get
			{
				return m_unfittedBlocks;
			}
 		}

		internal double WrapWidth
		{
			get
			{
				return m_wrapWidth;
			}
		}

		/// <summary>
		/// Return true if this content is result of split.
		/// </summary>
		internal bool IsSplited => (m_isSplited);
		#endregion

		/// <summary>
		/// Split content by box, where height of box is less then or equal to content height,
		/// Splited content do not have spece after paragraphs.
		/// </summary>
		/// <param name="width">Content width.</param>
		/// <param name="height">Content height.</param>
		/// <returns>Content that can fit to specified width and height or null if there is no fitted content.</returns>
		public PdfFormattedContent SplitByBox(double width, double height)
		{
			return SplitByBox(width, height, false);
		}

		/// <summary>
		/// Split content by box, where height of box is less then or equal to content height,
		/// Splited content do not have spece after paragraphs.
		/// </summary>
		/// <param name="width">Content width.</param>
		/// <param name="height">Content height.</param>
		/// <param name="updateParagraphs">Update or not paragraphs collectoin. </param>
		/// <returns>Content that can fit to specified width and height or null if there is no fitted content.</returns>
		public PdfFormattedContent SplitByBox(double width, double height, bool updateParagraphs)
		{
			m_unfittedBlocks = ComputeLines(width);

			if (m_unfittedBlocks.Count == 0)
			{
				return null;
			}

			GroupSerializer fittedBlocks = new GroupSerializer();
 
			int fittedBlockCount = CountFittedLines(height); 
			if (fittedBlockCount == 0)
			{
				return null;
			}

			for (int i = 0; i < fittedBlockCount; ++i)
			{
				fittedBlocks.Add(m_unfittedBlocks[0]);
				m_unfittedBlocks.RemoveAt(0);
			}

			// update paragraphs
			if (updateParagraphs)
			{
				UpdateParagraphs();
			}

			PdfFormattedContent splitedContent = new PdfFormattedContent();
			splitedContent.SaveResults(fittedBlocks, width);
			splitedContent.m_isSplited = true;
			return splitedContent;
		}

		/// <summary>
		/// Calculates word wrap for all paragraphs stored in this instance,
		/// fitted for specified width.
		/// </summary>
		/// <param name="width">Width to which paragraphs are fitted.</param>
		public void Wrap(double width)
		{
			// truy to avoid unnecessary computation.
			if (m_wrapWidth == width)
			{
				return;
			}

			m_unfittedBlocks = ComputeLines(width);
		}

		/// <summary>
		/// Clear stores wrapping state.
		/// </summary>
		public void ClearWordWrapState()
		{
			m_wrapWidth = -1;
			if (m_unfittedBlocks != null)
			{
				m_unfittedBlocks.Clear();
			}
		}				

		internal void SaveResults(GroupSerializer block, double width)
		{
			m_unfittedBlocks = block;
			m_wrapWidth = width;
		}

		private int CountParagraphsInLines()
		{
			int count = 0;
			for (int i = 0; i < m_unfittedBlocks.Count; ++i)
			{
				if (m_unfittedBlocks[i].IsParagraphBeginning || i == 0)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Removes paragraphs that were fully split off and replaces the partially
		/// split paragraph with a new paragraph built from its remaining lines.
		/// </summary>
		private void UpdateParagraphs()
		{
			if (m_unfittedBlocks.Count == 0)
			{
				m_paragraphs.Clear();
				return;
			}

			// remove paragraphs that precede the first remaining line
			while (m_paragraphs.Count > 0)
			{
				if ((object)m_paragraphs[0] == (object)m_unfittedBlocks[0].SourceParagraph)
				{
					break;
				}

				m_paragraphs.RemoveAt(0);
			}

			// the remaining content starts with a whole paragraph
			if (m_unfittedBlocks[0].IsParagraphBeginning)
			{
				return;
			}

			PdfFormattedParagraph newParagraph = new PdfFormattedParagraph();
			PdfFormattedParagraph oldParagraph = m_unfittedBlocks[0].SourceParagraph;

			for (int i = 0; i < m_unfittedBlocks.Count; ++i)
			{
				StoreContext line = m_unfittedBlocks[i];
				if ((object)line.SourceParagraph != (object)oldParagraph)
				{
					break;
				}

				line.SourceParagraph = newParagraph;
				for (int j = 0; j < line.Blocks.Count; ++j)
				{
					newParagraph.Blocks.Add(line.Blocks[j]);

					PdfFormattedTextBlock textBlock = line.Blocks[j] as PdfFormattedTextBlock;
					if (textBlock != null && !textBlock.Text.EndsWith(" "))
					{
						textBlock.Text = textBlock.Text + " ";
					}
				}
			}

			newParagraph.FirstLineIndent = 0;
			newParagraph.Bullet = null;
			newParagraph.SpacingBefore = 0;
			newParagraph.LineSpacing = oldParagraph.LineSpacing;
			newParagraph.LineSpacingMode = oldParagraph.LineSpacingMode;
			newParagraph.SpacingAfter = oldParagraph.SpacingAfter;
			newParagraph.LeftIndentation = oldParagraph.LeftIndentation;
			newParagraph.RightIndentation = oldParagraph.RightIndentation;
			newParagraph.HorizontalAlign = oldParagraph.HorizontalAlign;

			// keep the text aligned with the bullet of the original paragraph
			if (oldParagraph.Bullet != null)
			{
				newParagraph.LeftIndentation += oldParagraph.Bullet.ComputedWidth;
			}

			m_paragraphs.RemoveAt(0);
			m_paragraphs.Insert(0, newParagraph);
		}

		/// <summary>
		/// Breaks all paragraphs into lines fitted to the specified width.
		/// </summary>
		/// <param name="width">Width to which lines are fitted.</param>
		/// <returns>Collection of computed lines.</returns>
		internal GroupSerializer ComputeLines(double width)
		{
			if (width == 0)
			{
				if (m_wrapWidth > 0)
				{
					width = m_wrapWidth;
				}
				else
				{
					width = 999999;
				}
			}

			// Optimization, trim computation if requested to wrap for same width again.
			if (m_wrapWidth == width)
			{
				return m_unfittedBlocks;
			}

			m_wrapWidth = width;

			m_unfittedBlocks = new GroupSerializer();

			for (int i = 0; i < m_paragraphs.Count; ++i)
			{
				PdfFormattedParagraph paragraph = m_paragraphs[i];

				StoreContext line = new StoreContext();
				line.SourceParagraph = paragraph;
				line.IsParagraphBeginning = true;
				m_unfittedBlocks.Add(line);

				// calculate paragraph width
				double paragraphWidth = width - paragraph.LeftIndentation - paragraph.RightIndentation;

				if (paragraph.Bullet != null)
				{
					paragraphWidth -= paragraph.Bullet.Width;
					line.Blocks.Add(paragraph.Bullet);
				}

				// first paragraph line indentation
				double availWidth = paragraphWidth;
				if (paragraph.FirstLineIndent >= 0)
				{
					availWidth -= paragraph.FirstLineIndent;
				}

				line.ComputedWidth = availWidth;

				List<ActionFactory> words = paragraph.Words;

				// put space to empty paragraph
				if (words.Count == 0)
				{
					line.Blocks.Add(new PdfFormattedTextBlock(" "));
					continue;
				}

				bool isFirstWord = true;
				bool breakLine = false;
				for (int j = 0; j < words.Count; ++j)
				{
					ActionFactory word = words[j];

					// start new line when word does not fit or a line break was requested
					if ((word.Width > availWidth && j > 0) || breakLine)
					{
						line = new StoreContext();
						line.SourceParagraph = paragraph;
						m_unfittedBlocks.Add(line);

						availWidth = paragraphWidth;

						// first paragraph line indentation
						if (paragraph.FirstLineIndent < 0)
						{
							availWidth += paragraph.FirstLineIndent;
						}

						line.ComputedWidth = availWidth;
					}

					PdfFormattedTextBlock firstBlock = word.Blocks[0];
					PdfFormattedTextBlock lastBlock = word.Blocks[word.Blocks.Count - 1];

					breakLine = lastBlock.Text.EndsWith("\n");

					// trim ending of paragraph
					if (j == words.Count - 1)
					{
						lastBlock.Text = lastBlock.Text.TrimEnd(new char[] { '\r', '\n', ' ', '\t' });
					}

					// trim beginning of paragraph
					if (isFirstWord)
					{
						firstBlock.Text = firstBlock.Text.TrimStart(new char[] { '\r', '\n', ' ', '\t' });
					}

					availWidth -= word.Width;
					isFirstWord = false;

					for (int k = 0; k < word.Blocks.Count; ++k)
					{
						line.Blocks.Add(word.Blocks[k]);
					}

					line.IsLineEnd = breakLine;
				}

				line.IsParagraphEnd = true;
			}

			for (int i = 0; i < m_unfittedBlocks.Count; ++i)
			{
				StoreContext line = m_unfittedBlocks[i];

				line.MergeBlocks();
				line.X = StoreContext.ComputeX(line, width);

				double availWidth = line.ComputedWidth;
				PdfFormattedBlockCollection blocks = line.Blocks;

				// trim ending of line
				PdfFormattedTextBlock lastBlock = (PdfFormattedTextBlock)blocks[blocks.Count - 1];
				lastBlock.Text = lastBlock.Text.TrimEnd();

				// bullet keeps its own width
				int firstIndex = 0;
				if (line.IsParagraphBeginning && line.SourceParagraph.Bullet != null)
				{
					firstIndex = 1;
					blocks[0].ComputedWidth = blocks[0].Width;
				}

				bool[] canShare = new bool[blocks.Count];
				double shareableWidth = 0;
				for (int j = firstIndex; j < blocks.Count; ++j)
				{
					canShare[j] = blocks[j].CanShareLine;
					if (!canShare[j])
					{
						availWidth -= blocks[j].Width;
					}
					else
					{
						shareableWidth += blocks[j].Width;
					}
				}

				// divide remaining space between blocks that can share the line
				for (int j = firstIndex; j < blocks.Count; ++j)
				{
					if (canShare[j])
					{
						blocks[j].ComputedWidth = availWidth * (blocks[j].Width / shareableWidth);
					}
					else
					{
						blocks[j].ComputedWidth = blocks[j].Width;
					}
				}
			}

			return m_unfittedBlocks;
		}

		/// <summary>
		/// Counts lines that fit into specified height.
		/// </summary>
		/// <param name="maxHeight">Available height.</param>
		/// <returns>Number of fitted lines.</returns>
		internal int CountFittedLines(double maxHeight)
		{
			double fittedHeight = 0;

			return CountFittedLines(maxHeight, out fittedHeight);
		}

		/// <summary>
		/// Counts lines that fit into specified height.
		/// </summary>
		/// <param name="maxHeight">Available height.</param>
		/// <param name="fittedHeight">Height occupied by fitted lines.</param>
		/// <returns>Number of fitted lines.</returns>
		internal int CountFittedLines(double maxHeight, out double fittedHeight)
		{
			int count = 0;

			fittedHeight = 0;

			double lineHeight = 0;

			double totalHeight = 0;

			int i = 0;
			while (i < this.m_unfittedBlocks.Count)
			{
				lineHeight = 0;

				if (this.m_unfittedBlocks[i].IsParagraphBeginning == true)
				{
					lineHeight += this.m_unfittedBlocks[i].SourceParagraph.SpacingBefore;
				}

				if (i == 0 || this.m_unfittedBlocks[i].IsParagraphBeginning == true)
				{
					lineHeight += this.m_unfittedBlocks[i].Height;
				}
				else
				{
					switch (this.m_unfittedBlocks[i].SourceParagraph.LineSpacingMode)
					{
						case PdfFormattedParagraphLineSpacing.Single:
							lineHeight += this.m_unfittedBlocks[i].Height;
							break;

						case PdfFormattedParagraphLineSpacing.Exact:
							lineHeight += this.m_unfittedBlocks[i].SourceParagraph.LineSpacing;
							break;

						case PdfFormattedParagraphLineSpacing.Multiple:
							lineHeight += this.m_unfittedBlocks[i].Height * this.m_unfittedBlocks[i].SourceParagraph.LineSpacing;
							break;
					}
				}

				if (totalHeight + lineHeight <= maxHeight)
				{
					fittedHeight = totalHeight + lineHeight;

					count++;

					if (this.m_unfittedBlocks[i].IsParagraphEnd == true)
					{
						lineHeight += this.m_unfittedBlocks[i].SourceParagraph.SpacingAfter;
					}

					totalHeight += lineHeight;
				}
				else
				{
					break;
				}

				i++;
			}

			return count;
		}

		/// <summary>
		/// Returns text of all paragraphs.
		/// </summary>
		/// <returns>Paragraphs text separated by line breaks.</returns>
		public override string ToString()
		{
			string text = "";

			for (int i = 0; i < m_paragraphs.Count; ++i)
			{
				if (i > 0)
				{
					text += "\r\n";
				}

				text += m_paragraphs[i].ToString();
			}

			return text;
		}
	}
}
