using System;
using System.Security.Cryptography;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Standard security handler that encrypts the document with AES (128 bit keys: AESV2, 256 bit keys: AESV3).
	/// </summary>
	public class PdfAesSecurityHandler : PdfStandardSecurityHandler
	{
		#region fields

		// "sAlT" appended to the object key for AESV2 (ISO 32000-1, 7.6.2 algorithm 1, step b).
		private static readonly byte[] aesSalt = new byte[] { 0x73, 0x41, 0x6C, 0x54 };

		private bool useEnhancedPasswordValidation = true;
		private byte[] fileKey;
		private byte[] userKey256;
		private byte[] ownerKey256;
		private byte[] userEncryptionKey;
		private byte[] ownerEncryptionKey;
		private byte[] permissionsBlock;

		#endregion

		#region constructors

		/// <summary>
		/// Initializes instance of PdfAesSecurityHandler class (128 bit key).
		/// </summary>
		public PdfAesSecurityHandler()
		{
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets value indicating whether 256 bit keys use the revision 6 password hash (PDF 2.0)
		/// instead of the revision 5 one (Adobe extension level 3).
		/// </summary>
		public bool UseEnhancedPasswordValidation
		{
			get { return useEnhancedPasswordValidation; }
			set { useEnhancedPasswordValidation = value; }
		}

		/// <summary>
		/// Gets or sets encryption key length: 128 or 256. A missing /Length of a loaded document (0 or less)
		/// means 128 bits for revision 4 and 256 bits for revisions 5 and 6.
		/// </summary>
		public override int KeySize
		{
			get { return base.KeySize; }
			set
			{
				if (value == 256 || Revision >= 5)
				{
					base.KeySize = 256;
				}
				else if (value == 128 || value <= 0)
				{
					base.KeySize = 128;
				}
				else
				{
					throw new ArgumentException("AES key size must be 128 or 256.");
				}
			}
		}

		#endregion

		#region methods

		internal override void Initialize()
		{
			if (KeySize == 256)
			{
				Revision = useEnhancedPasswordValidation ? 6 : 5;
				InitializeEncryption256();
			}
			else
			{
				Revision = 4;
				base.Initialize();
			}
		}

		/// <summary>
		/// Computes the file key and the U, UE, O, OE and Perms entries for 256 bit keys
		/// (ISO 32000-2, 7.6.4.4.7 algorithm 8, 7.6.4.4.8 algorithm 9, 7.6.4.4.9 algorithm 10).
		/// </summary>
		private void InitializeEncryption256()
		{
			fileKey = RandomBytes(32);

			byte[] user = PreparePassword256(UserPassword);
			byte[] userValidationSalt = RandomBytes(8);
			byte[] userKeySalt = RandomBytes(8);
			userKey256 = new byte[48];
			Buffer.BlockCopy(Hash256(user, userValidationSalt, null), 0, userKey256, 0, 32);
			Buffer.BlockCopy(userValidationSalt, 0, userKey256, 32, 8);
			Buffer.BlockCopy(userKeySalt, 0, userKey256, 40, 8);
			userEncryptionKey = AesCbcNoPadding(true, Hash256(user, userKeySalt, null), fileKey);

			byte[] owner = PreparePassword256(string.IsNullOrEmpty(OwnerPassword) ? UserPassword : OwnerPassword);
			byte[] ownerValidationSalt = RandomBytes(8);
			byte[] ownerKeySalt = RandomBytes(8);
			ownerKey256 = new byte[48];
			Buffer.BlockCopy(Hash256(owner, ownerValidationSalt, userKey256), 0, ownerKey256, 0, 32);
			Buffer.BlockCopy(ownerValidationSalt, 0, ownerKey256, 32, 8);
			Buffer.BlockCopy(ownerKeySalt, 0, ownerKey256, 40, 8);
			ownerEncryptionKey = AesCbcNoPadding(true, Hash256(owner, ownerKeySalt, userKey256), fileKey);

			byte[] perms = new byte[16];
			long p = Permissions;
			perms[0] = (byte)p;
			perms[1] = (byte)(p >> 8);
			perms[2] = (byte)(p >> 16);
			perms[3] = (byte)(p >> 24);
			perms[4] = perms[5] = perms[6] = perms[7] = 0xFF;
			perms[8] = (byte)(EncryptMetadata ? 'T' : 'F');
			perms[9] = (byte)'a';
			perms[10] = (byte)'d';
			perms[11] = (byte)'b';
			Buffer.BlockCopy(RandomBytes(4), 0, perms, 12, 4);
			permissionsBlock = AesEcb(fileKey, perms);
		}

		/// <summary>
		/// Recovers the file key of a 256 bit document from UE (user password) or OE (owner password)
		/// after the password has been validated (ISO 32000-2, 7.6.4.3.3 algorithm 2.A).
		/// </summary>
		internal void DecryptUserKeyOrOwnerKey(bool userPasswordValid, byte[] userKey, byte[] userKeyEncryptionKey,
			byte[] ownerKey, byte[] ownerKeyEncryptionKey, byte[] ownerPermissions)
		{
			if (Revision == 6)
			{
				useEnhancedPasswordValidation = true;
			}
			else if (Revision == 5)
			{
				useEnhancedPasswordValidation = false;
			}

			byte[] u = Truncate(userKey, 48);
			byte[] keySalt = new byte[8];
			byte[] intermediateKey;
			byte[] encryptedFileKey;
			if (userPasswordValid)
			{
				Buffer.BlockCopy(u, 40, keySalt, 0, 8);
				intermediateKey = Hash256(PreparePassword256(UserPassword), keySalt, null);
				encryptedFileKey = userKeyEncryptionKey;
			}
			else
			{
				Buffer.BlockCopy(ownerKey, 40, keySalt, 0, 8);
				intermediateKey = Hash256(PreparePassword256(OwnerPassword), keySalt, u);
				encryptedFileKey = ownerKeyEncryptionKey;
			}
			if (encryptedFileKey == null || encryptedFileKey.Length < 32)
			{
				throw new PdfEncryptionException(userPasswordValid ? "/UE key is invalid." : "/OE key is invalid.");
			}
			fileKey = AesCbcNoPadding(false, intermediateKey, Truncate(encryptedFileKey, 32));

			if (ownerPermissions != null && ownerPermissions.Length >= 16)
			{
				byte[] perms = AesEcbDecrypt(fileKey, Truncate(ownerPermissions, 16));
				if (perms[9] != 'a' || perms[10] != 'd' || perms[11] != 'b')
				{
					throw new PdfEncryptionException("/Perms entry is invalid.");
				}
			}

			userKey256 = u;
			ownerKey256 = Truncate(ownerKey, 48);
			userEncryptionKey = userKeyEncryptionKey;
			ownerEncryptionKey = ownerKeyEncryptionKey;
			permissionsBlock = ownerPermissions;
		}

		/// <summary>
		/// Encrypts data with AES-CBC and PKCS#5 padding; the random initialization vector precedes the cipher text.
		/// </summary>
		internal override byte[] Encrypt(byte[] bytes, int number, int generation)
		{
			if (bytes == null)
			{
				return null;
			}
			using (Aes aes = CreateAes(GetKey(number, generation), PaddingMode.PKCS7))
			{
				aes.GenerateIV();
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					byte[] cipher = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
					byte[] result = new byte[16 + cipher.Length];
					Buffer.BlockCopy(aes.IV, 0, result, 0, 16);
					Buffer.BlockCopy(cipher, 0, result, 16, cipher.Length);
					return result;
				}
			}
		}

		/// <summary>
		/// Decrypts data produced by Encrypt: the first 16 bytes are the initialization vector.
		/// Data shorter than one block decrypts to nothing; the padding goes as Pkcs7Padding counts it.
		/// </summary>
		internal override byte[] Decrypt(byte[] bytes, int number, int generation)
		{
			if (bytes == null)
			{
				return null;
			}
			if (bytes.Length < 32)
			{
				return new byte[0];
			}
			int length = ((bytes.Length - 16) / 16) * 16;
			byte[] iv = new byte[16];
			Buffer.BlockCopy(bytes, 0, iv, 0, 16);
			byte[] plain;
			using (Aes aes = CreateAes(GetKey(number, generation), PaddingMode.None))
			{
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					plain = decryptor.TransformFinalBlock(bytes, 16, length);
				}
			}
			byte[] lastBlock = new byte[16];
			Buffer.BlockCopy(plain, plain.Length - 16, lastBlock, 0, 16);
			byte[] unpadded = new byte[plain.Length - new Pkcs7Padding().GetPadCount(lastBlock)];
			Buffer.BlockCopy(plain, 0, unpadded, 0, unpadded.Length);
			return unpadded;
		}

		/// <summary>
		/// Encryption dictionary: V 4/R 4 with an AESV2 crypt filter for 128 bit keys,
		/// V 5/R 5 or 6 with an AESV3 crypt filter for 256 bit keys.
		/// </summary>
		internal override PdfCosDictionaryContainer GetEncryptionDictionary()
		{
			PdfCosDictionaryContainer dic;
			if (KeySize == 256)
			{
				dic = new PdfCosDictionaryContainer();
				dic["/Filter"] = new PdfCosName("/Standard");
				dic["/V"] = new PdfCosNumber(5);
				dic["/R"] = new PdfCosNumber(Revision);
				dic["/Length"] = new PdfCosNumber(256);
				dic["/O"] = new PdfCosString(ownerKey256);
				dic["/U"] = new PdfCosString(userKey256);
				dic["/OE"] = new PdfCosString(ownerEncryptionKey);
				dic["/UE"] = new PdfCosString(userEncryptionKey);
				dic["/Perms"] = new PdfCosString(permissionsBlock);
				dic["/P"] = new PdfCosNumber((int)Permissions);
			}
			else
			{
				dic = base.GetEncryptionDictionary();
				dic["/V"] = new PdfCosNumber(4);
				dic["/R"] = new PdfCosNumber(4);
			}

			AddStandardCryptFilter(dic, KeySize == 256 ? "/AESV3" : "/AESV2");
			if (!EncryptMetadata)
			{
				dic["/EncryptMetadata"] = new PdfCosBoolean(false);
			}
			return dic;
		}

		private byte[] GetKey(int number, int generation)
		{
			if (KeySize == 256)
			{
				if (fileKey == null)
				{
					throw new PdfEncryptionException("The AES-256 file key is not initialized.");
				}
				return fileKey;
			}
			return GetObjectEncryptionKey(number, generation, aesSalt);
		}

		/// <summary>
		/// Password hash for 256 bit keys: SHA-256 for revision 5, the iterated hash of algorithm 2.B for revision 6.
		/// </summary>
		private byte[] Hash256(byte[] password, byte[] salt, byte[] userKey)
		{
			int userLength = userKey == null ? 0 : 48;
			byte[] input = new byte[password.Length + 8 + userLength];
			Buffer.BlockCopy(password, 0, input, 0, password.Length);
			Buffer.BlockCopy(salt, 0, input, password.Length, 8);
			if (userKey != null)
			{
				Buffer.BlockCopy(userKey, 0, input, password.Length + 8, 48);
			}
			byte[] hash = new Sha256Digest().ComputeHash(input);
			if (useEnhancedPasswordValidation)
			{
				hash = ComputeStrongHash(password, hash, userKey == null ? null : Truncate(userKey, 48));
			}
			return hash;
		}

		/// <summary>
		/// SASLprep-normalized UTF-8 password, truncated to 127 bytes.
		/// </summary>
		private static byte[] PreparePassword256(string password)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(DirectoryList.SaslPrep(password ?? ""));
			return Truncate(bytes, 127);
		}

		private static byte[] Truncate(byte[] data, int length)
		{
			if (data == null || data.Length <= length)
			{
				return data;
			}
			byte[] result = new byte[length];
			Buffer.BlockCopy(data, 0, result, 0, length);
			return result;
		}

		private static byte[] RandomBytes(int count)
		{
			byte[] result = new byte[count];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(result);
			}
			return result;
		}

		private static Aes CreateAes(byte[] key, PaddingMode padding)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = padding;
			aes.Key = key;
			return aes;
		}

		private static byte[] AesCbcNoPadding(bool encrypt, byte[] key, byte[] data)
		{
			using (Aes aes = CreateAes(key, PaddingMode.None))
			{
				aes.IV = new byte[16];
				using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
				{
					return transform.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}

		private static byte[] AesEcb(byte[] key, byte[] block)
		{
			using (Aes aes = CreateAes(key, PaddingMode.None))
			{
				aes.Mode = CipherMode.ECB;
				using (ICryptoTransform transform = aes.CreateEncryptor())
				{
					return transform.TransformFinalBlock(block, 0, block.Length);
				}
			}
		}

		private static byte[] AesEcbDecrypt(byte[] key, byte[] block)
		{
			using (Aes aes = CreateAes(key, PaddingMode.None))
			{
				aes.Mode = CipherMode.ECB;
				using (ICryptoTransform transform = aes.CreateDecryptor())
				{
					return transform.TransformFinalBlock(block, 0, block.Length);
				}
			}
		}

		#endregion
	}
}
