/*
 * Packs an ASCII digit string two digits per byte, and rejects any other character with a
 * PdfBarcodeException naming its position.
 */
using System;
using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf.NetStandard
{
	internal class DomainEditor : ToolboxSet
	{
		internal DomainEditor()
		{
		}
		internal override byte[] Encode(byte[] data)
		{
			// Null input yields null, and an empty array yields an empty result.
			if (data == null)
			{
				return null;
			}
			byte[] digits = data;
			byte[] codewords = new byte[(digits.Length + 1) / 2];
			for (int i = 0; i < digits.Length / 2; i++)
			{
				if (digits[2 * i] < 48 || digits[2 * i] > 57)
				{
					throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + 2 * i);
				}
				if (digits[2 * i + 1] < 48 || digits[2 * i + 1] > 57)
				{
					throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i + 1));
				}
				// The pair value, 0 to 99, is shifted by 130, so "42" gives 172.
				codewords[i] = (byte)((digits[2 * i] - 48) * 10 + (digits[2 * i + 1] - 48) + 130);
			}
			if (digits.Length % 2 == 1)
			{
				if (digits[digits.Length - 1] < 48 || digits[digits.Length - 1] > 57)
				{
					throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (digits.Length - 1));
				}
				// An odd trailing digit is stored as its ASCII code plus one, so '7' (55) becomes
				// 56.
				codewords[codewords.Length - 1] = (byte)(digits[digits.Length - 1] + 1);
			}
			return codewords;
		}
	}
}
