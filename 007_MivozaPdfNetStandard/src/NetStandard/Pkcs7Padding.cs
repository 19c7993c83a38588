namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// This class provides removal and insertion methods for PKCS#7 padding.
	/// </summary>
	internal class Pkcs7Padding
	{
		/// <summary>
		/// Initializes a new instance of the Pkcs7Padding class.
		/// </summary>
		public Pkcs7Padding()
		{
		}

		/// <summary>
		/// Fills the block from the given offset to its end with the padding length value.
		/// </summary>
		/// <param name="block">Block to be padded.</param>
		/// <param name="offset">Offset at which padding starts.</param>
		/// <returns>Number of padding bytes added.</returns>
		internal int AddPadding(byte[] block, int offset)
		{
			// The pad value is the count of bytes from offset to the end; an 8-byte block padded
			// from offset 5 gets three bytes of 3.
			byte tmp = (byte)(block.Length - offset);

			for (; offset < block.Length; offset++)
			{
				block[offset] = tmp;
			}

			return tmp;
		}

		/// <summary>
		/// Reads the last byte of the block and checks the padding bytes step by step.
		/// </summary>
		/// <param name="block">Part to be tested</param>
		/// <returns>Padding length.</returns>
		internal int GetPadCount(byte[] block)
		{
			int limit = block[block.Length - 1] & 0xff;

			// A zero last byte skips the loop and returns 0.
			if (limit < block.Length)
			{
				for (int i = 1; i <= limit; i++)
				{
					if (block[block.Length - i] != limit)
					{
						limit = block.Length - i;
					}
				}
			}
			else
			{
				// A pad value not below the block length counts the whole block as padding.
				limit = block.Length;
			}

			return limit;
		}
	}
}
