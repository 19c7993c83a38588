namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Base of the DataMatrix data encoders: turns the data bytes into codewords of one encodation scheme.
	/// </summary>
	internal abstract class ToolboxSet
	{
		/// <summary>
		/// Encodes data into codewords.
		/// </summary>
		/// <param name="data">The data bytes.</param>
		/// <returns>The codewords, or null for null data.</returns>
		internal abstract byte[] Encode(byte[] data);
	}
}
