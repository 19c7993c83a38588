namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Represents block of formatted paragraph.
	/// </summary>
	public abstract class PdfFormattedBlock
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedBlock"/> class.
		/// </summary>
		public PdfFormattedBlock()
		{
		}

		#region Properties
		/// <summary>
		/// Return height of the block.
		/// </summary>
		internal virtual double Height => (0.0);

		/// <summary>
		/// Return decent of the block.
		/// </summary>
		internal virtual double Decent => Height;

		/// <summary>
		/// Return width of the block.
		/// </summary>
		internal virtual double Width => (0.0);

		/// <summary>
		/// Gets or sets computed width of this block.
		/// </summary>
		internal virtual double ComputedWidth
		{
			// Falls back to the natural width, because this base class never stores a computed
			// value.
			get => Width;
			// Assigned values are discarded, so ComputedWidth always equals Width unless a
			// subclass overrides it.
			set { }
		}

		/// <summary>
		/// Return true if this block can share one line.
		/// </summary>
		internal virtual bool CanShareLine => (false);
		#endregion

		/// <summary>
		/// Try to merge block with next block.
		/// </summary>
		/// <param name="nextBlock">Next block.</param>
		/// <returns>True if merged.</returns>
		internal virtual bool TryMerge(PdfFormattedBlock nextBlock)
		{
			// By default no block merges, so MergeBlocks leaves such blocks separate.
			return (false);
		}

		/// <summary>
		/// Merge block with next block.
		/// </summary>
		/// <param name="nextBlock">Next block.</param>
		internal virtual void Merge(PdfFormattedBlock nextBlock)
		{
		}
	}
}
