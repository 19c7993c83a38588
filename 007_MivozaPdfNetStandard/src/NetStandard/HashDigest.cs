using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Base of the message digests used by the standard security handler.
	/// </summary>
	internal abstract class HashDigest
	{
		/// <summary>
		/// Creates the BCL algorithm that computes this digest.
		/// </summary>
		protected abstract HashAlgorithm CreateAlgorithm();

		/// <summary>
		/// Computes the digest of the whole array.
		/// </summary>
		internal byte[] ComputeHash(byte[] data)
		{
			return ComputeHash(data, 0, data.Length);
		}

		/// <summary>
		/// Computes the digest of count bytes of data starting at offset.
		/// </summary>
		internal byte[] ComputeHash(byte[] data, int offset, int count)
		{
			using (HashAlgorithm algorithm = CreateAlgorithm())
			{
				return algorithm.ComputeHash(data, offset, count);
			}
		}
	}

	/// <summary>
	/// MD5 digest (RFC 1321).
	/// </summary>
	internal class Md5Digest : HashDigest
	{
		internal Md5Digest()
		{
		}

		protected override HashAlgorithm CreateAlgorithm()
		{
			return MD5.Create();
		}

		/// <summary>
		/// Resets the digest. Each ComputeMD5 call starts from a fresh state, so there is nothing to clear.
		/// </summary>
		internal void InitializeDigest()
		{
		}

		/// <summary>
		/// Computes the MD5 digest of data.
		/// </summary>
		internal byte[] ComputeMD5(byte[] data)
		{
			return ComputeHash(data);
		}
	}

	/// <summary>
	/// SHA-256 digest.
	/// </summary>
	internal class Sha256Digest : HashDigest
	{
		internal Sha256Digest()
		{
		}

		protected override HashAlgorithm CreateAlgorithm()
		{
			return SHA256.Create();
		}
	}

	/// <summary>
	/// SHA-384 or SHA-512 digest, chosen by its bit length.
	/// </summary>
	internal class Sha2Digest : HashDigest
	{
		private readonly int bitLength;

		internal Sha2Digest(int bitLength)
		{
			if (bitLength != 256 && bitLength != 384 && bitLength != 512)
			{
				throw new System.ArgumentOutOfRangeException("bitLength", "SHA-2 digest length must be 256, 384 or 512.");
			}
			this.bitLength = bitLength;
		}

		protected override HashAlgorithm CreateAlgorithm()
		{
			switch (bitLength)
			{
				case 384:
					return SHA384.Create();
				case 512:
					return SHA512.Create();
				default:
					return SHA256.Create();
			}
		}
	}
}
