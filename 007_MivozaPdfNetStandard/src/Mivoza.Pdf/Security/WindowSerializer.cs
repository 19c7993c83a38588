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

		internal override Stream PrintActivity(Stream stream, int number, int generation)
		{
			return stream;
		}

		internal override Stream ClearDirectory(Stream stream, int number, int generation)
		{
			return stream;
		}
	}
}
