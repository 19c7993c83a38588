using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// AES block cipher in CBC mode without padding; the chaining state is kept between Encrypt calls.
	/// </summary>
	internal class AesCipher
	{
		internal const int BlockSize = 16;

		private ICryptoTransform transform;

		internal AesCipher()
		{
		}

		/// <summary>
		/// Prepares the cipher for CBC mode.
		/// </summary>
		/// <param name="forEncryption">True to encrypt, false to decrypt.</param>
		/// <param name="iv">Initialization vector (16 bytes).</param>
		/// <param name="key">Key (16, 24 or 32 bytes).</param>
		internal void InitializeCBC(bool forEncryption, byte[] iv, byte[] key)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				aes.IV = iv;
				transform = forEncryption ? aes.CreateEncryptor() : aes.CreateDecryptor();
			}
		}

		/// <summary>
		/// Processes one 16-byte block from input at inOffset into output at outOffset.
		/// </summary>
		internal void Encrypt(byte[] input, int inOffset, byte[] output, int outOffset)
		{
			if (transform == null)
			{
				throw new InvalidOperationException("AES cipher is not initialized.");
			}
			transform.TransformBlock(input, inOffset, BlockSize, output, outOffset);
		}
	}

	/// <summary>
	/// Helpers shared by the standard security handlers.
	/// </summary>
	internal static class GlobalHelpers
	{
		// PDFDocEncoding code points that differ from ISO Latin-1 (ISO 32000-1, Annex D.2).
		private static readonly char[] pdfDocLow = new char[]
		{
			'\u02D8', '\u02C7', '\u02C6', '\u02D9', '\u02DD', '\u02DB', '\u02DA', '\u02DC'
		};

		private static readonly char[] pdfDocHigh = new char[]
		{
			'\u2022', '\u2020', '\u2021', '\u2026', '\u2014', '\u2013', '\u0192', '\u2044',
			'\u2039', '\u203A', '\u2212', '\u2030', '\u201E', '\u201C', '\u201D', '\u2018',
			'\u2019', '\u201A', '\u2122', '\uFB01', '\uFB02', '\u0141', '\u0152', '\u0160',
			'\u0178', '\u017D', '\u0131', '\u0142', '\u0153', '\u0161', '\u017E', '\0',
			'\u20AC'
		};

		/// <summary>
		/// Encodes a password for the RC4/AES-128 algorithms: PDFDocEncoding, at most 32 bytes are used by the caller.
		/// Characters PDFDocEncoding cannot represent become '?'.
		/// </summary>
		internal static byte[] PreparePassword(string password)
		{
			byte[] result = new byte[password.Length];
			for (int i = 0; i < password.Length; i++)
			{
				result[i] = ToPdfDocByte(password[i]);
			}
			return result;
		}

		private static byte ToPdfDocByte(char c)
		{
			int index = Array.IndexOf(pdfDocLow, c);
			if (index >= 0)
			{
				return (byte)(0x18 + index);
			}
			index = Array.IndexOf(pdfDocHigh, c);
			if (index >= 0 && c != '\0')
			{
				return (byte)(0x80 + index);
			}
			if (c < 0x18 || (c >= 0x20 && c < 0x80) || (c > 0xA0 && c <= 0xFF))
			{
				return (byte)c;
			}
			return (byte)'?';
		}
	}

	/// <summary>
	/// Unicode normalization used by SASLprep.
	/// </summary>
	internal static class TextFileSerializer
	{
		/// <summary>
		/// Applies Unicode normalization form KC.
		/// </summary>
		internal static string NormalizeKC(string value)
		{
			return value.Normalize(System.Text.NormalizationForm.FormKC);
		}
	}
}
