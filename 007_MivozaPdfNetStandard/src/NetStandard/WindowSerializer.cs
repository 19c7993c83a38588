using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Null security handler: the document is neither encrypted nor decrypted.
	/// </summary>
	internal class WindowSerializer : PdfSecurityHandler
	{
		internal WindowSerializer()
		{
		}

		internal override void Initialize()
		{
		}

		internal override byte[] Encrypt(byte[] bytes, int number, int generation)
		{
			return bytes;
		}

		internal override byte[] Decrypt(byte[] bytes, int number, int generation)
		{
			return bytes;
		}

		/// <summary>
		/// An unencrypted document has no /Encrypt dictionary.
		/// </summary>
		internal override PdfCosDictionaryContainer GetEncryptionDictionary()
		{
			return null;
		}

		internal override Stream EncryptObjectData(Stream stream, int number, int generation)
		{
			return stream;
		}

		internal override Stream DecryptObjectData(Stream stream, int number, int generation)
		{
			return stream;
		}

		internal override void BeginEncryptedStream(int number, int generation)
		{
		}

		/// <summary>
		/// Writes the piece of stream data as it is.
		/// </summary>
		internal override void WriteEncryptedStreamPart(byte[] buffer, int offset, int count, Stream output)
		{
			output.Write(buffer, offset, count);
		}

		internal override void EndEncryptedStream(Stream output)
		{
		}

		/// <summary>
		/// Copies input, from its current position, to output.
		/// </summary>
		internal override void EncryptStream(Stream input, Stream output, int number, int generation)
		{
			input.CopyTo(output);
		}
	}
}
