using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Standard security handler that encrypts the document with RC4 (40 or 128 bit keys).
	/// </summary>
	public class PdfRc4SecurityHandler : PdfStandardSecurityHandler
	{
		/// <summary>
		/// Initializes instance of PdfRc4SecurityHandler class (128 bit key).
		/// </summary>
		public PdfRc4SecurityHandler()
		{
		}

		internal override byte[] Encrypt(byte[] bytes, int number, int generation)
		{
			return ApplyRC4(bytes, number, generation);
		}

		internal override byte[] Decrypt(byte[] bytes, int number, int generation)
		{
			return ApplyRC4(bytes, number, generation);
		}

		/// <summary>
		/// RC4 is symmetric: the same transformation encrypts and decrypts (ISO 32000-1, 7.6.2 algorithm 1).
		/// </summary>
		private byte[] ApplyRC4(byte[] bytes, int number, int generation)
		{
			if (bytes == null || bytes.Length == 0)
			{
				return bytes;
			}
			byte[] key = GetObjectEncryptionKey(number, generation, null);
			byte[] result = new byte[bytes.Length];
			SetupRC4(key, 0, key.Length);
			EncryptRC4(bytes, 0, bytes.Length, result);
			return result;
		}

		/// <summary>
		/// Encryption dictionary: V 1/R 2 for 40 bit keys, V 2/R 3 for 128 bit keys,
		/// V 4/R 4 with a V2 crypt filter when metadata stays unencrypted.
		/// </summary>
		internal override PdfCosDictionaryContainer GetEncryptionDictionary()
		{
			PdfCosDictionaryContainer dic = base.GetEncryptionDictionary();
			if (!EncryptMetadata)
			{
				dic["/V"] = new PdfCosNumber(4);
				dic["/R"] = new PdfCosNumber(4);
				AddStandardCryptFilter(dic, "/V2");
				dic["/EncryptMetadata"] = new PdfCosBoolean(false);
			}
			else if (KeySize == 40)
			{
				dic["/V"] = new PdfCosNumber(1);
				dic["/R"] = new PdfCosNumber(2);
			}
			else
			{
				dic["/V"] = new PdfCosNumber(2);
				dic["/R"] = new PdfCosNumber(3);
			}
			return dic;
		}
	}
}
