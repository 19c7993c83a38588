using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Represents standard security handler.
	/// </summary>
	public abstract class PdfStandardSecurityHandler : PdfSecurityHandler
	{
		#region fields

		private bool encryptMetadata;
		private string userPassword;
		private string ownerPassword;
		private int keyLength;
		private int revision;
		private bool authenticated;
		private long p;
		private byte[] documentKeyBytes;
		private int encryptionKeyLength;
		internal Md5Digest encryptData;
		private byte[] passwordPBytes;
		private byte[] extraPad = new byte[]
		{
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
		};
		protected byte[] stateRC4 = new byte[256];
		protected byte[] ownerKey = new byte[32];
		private byte[] ownerPasswordBytes = new byte[32];
		protected byte[] userKey = new byte[32];
		private byte[] passwordPBytes2 = new byte[32];

		#endregion

		#region constructors

		/// <summary>
		/// Initializes instance of PdfStandardSecurityHandler class.
		/// </summary>
		public PdfStandardSecurityHandler()
		{
			//default values are defined in PDF 32000-1:2008 Table 22 - Entries common to all standard security handlers
			//Table 21 - Standard security handler, Dictionary 2 entries
			p = 4294967292;
			userPassword = null;
			ownerPassword = null;
			keyLength = 128;
			encryptMetadata = true;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets value indicating whether to encrypt metadata.
		/// </summary>
		public bool EncryptMetadata
		{
			get { return encryptMetadata; }
			set
			{
				encryptMetadata = value;
				if (encryptMetadata == true)
				{
					if (this.keyLength == 40)
					{
						this.keyLength = 128;
					}
				}
			}
		}

		/// <summary>
		/// Gets the handler for a stream's data: none for the XMP metadata stream when metadata is not encrypted.
		/// </summary>
		internal static PdfSecurityHandler ForStream(PdfSecurityHandler handler, PdfCosDictionary stream)
		{
			PdfStandardSecurityHandler standard = handler as PdfStandardSecurityHandler;
			bool plain = standard != null && !standard.EncryptMetadata && stream != null && stream.GetKeyValueAsString("/Type", "") == "/Metadata";
			return plain ? new Mivoza.Pdf.NetStandard.WindowSerializer() : handler;
		}
		/// <summary>
		/// Gets or sets user password.
		/// </summary>
		public string UserPassword
		{
			get { return userPassword; }
			set
			{
				userPassword = value;
				passwordPBytes = userPassword == null ? null : GlobalHelpers.PreparePassword(userPassword);
			}
		}

		/// <summary>
		/// Gets or sets owner password.
		/// </summary>
		public string OwnerPassword
		{
			get { return ownerPassword; }
			set { ownerPassword = value; }
		}

		/// <summary>
		/// Gets or sets encryption key length.
		/// </summary>
		public virtual int KeySize
		{
			get { return keyLength; }
			set { keyLength = value; }
		}

		/// <summary>
		/// Gets or sets value indicating whether permissions to print the document are set.
		/// </summary>
		public bool EnablePrint
		{
			get { return (p & 0x4) == 0x4; }
			set
			{
				if (value == true)
				{
					p |= 0x00000004L;
				}
				else
				{
					p &= ~0x00000004L;
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to enable high quality printing.
		/// </summary>
		public bool HighQualityPrint
		{
			get { return (p & 0x800) == 0x800; }
			set
			{
				if (value == true)
				{
					p |= 0x00000800L;
				}
				else
				{
					p &= ~0x00000800L;
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether permissions to change the document are set.
		/// </summary>
		public bool EnableDocumentChange
		{
			get { return (p & 0x8) == 0x8; }
			set
			{
				if (value == true)
				{
					p |= 0x00000008L;
				}
				else
				{
					p &= ~0x00000008L;
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether permissions to make modifications to annotations and form fields are set.
		/// </summary>
		public bool EnableAnnotationsAndFieldsEdit
		{
			get { return (p & 0x20) == 0x20; }
			set
			{
				if (value == true)
				{
					p |= 0x00000020L;
				}
				else
				{
					p &= ~0x00000020L;
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether permissions fill in existing form fields are set.
		/// </summary>
		public bool EnableFormsFill
		{
			get { return (p & 0x100) == 0x100; }
			set
			{
				if (value == true)
				{
					p |= 0x00000100L;
				}
				else
				{
					p &= ~0x00000100L;
				}
			}
		}

		/// <summary>
		/// Get or sets value indicating whether permissions to perform document assembly operations are set.
		/// </summary>
		public bool EnableDocumentAssembly
		{
			get { return (p & 0x400) == 0x400; }
			set
			{
				if (value == true)
				{
					p |= 0x00000400L;
				}
				else
				{
					p &= ~0x00000400L;
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether permissions to copy text and graphics are set.
		/// </summary>
		public bool EnableContentExtraction
		{
			get { return (p & 0x10) == 0x10; }
			set
			{
				if (value == true)
				{
					p |= 0x00000010L;
				}
				else
				{
					p &= ~0x00000010L;
				}
			}
		}

		/// <summary>
		/// Gets or sets valie indicating whether permissions to extract text and graphics (in support of accessibility to disabled user) are set.
		/// </summary>
		public bool EnableContentExtractionForAccessibility
		{
			get { return (p & 0x200) == 0x200; }
			set
			{
				if (value == true)
				{
					p |= 0x00000200L;
				}
				else
				{
					p &= ~0x00000200L;
				}
			}
		}

		internal int Revision { get { return revision; } set { revision = value; } }
		internal bool Authenticated { get { return authenticated; } set { authenticated = value; } }
		internal long Permissions { get { return p; } set { p = value; } }

		#endregion

		#region methods

		internal override void Initialize()
		{
			InitializeEncryption(null);
		}

		/// <summary>
		/// Initialize internal encryption structures
		/// </summary>
		/// <param name="ownerKeyBytes">Existing owner key, or null to compute it from the owner password.</param>
		internal virtual void InitializeEncryption(byte[] ownerKeyBytes)
		{
			this.encryptData = new Md5Digest();
			CheckPasswords();
			ComputeOwnerKey(ownerKeyBytes);
			CreateEncryptionKey2();
			ComputeUserKey();
			if (keyLength == 128)
			{
				encryptionKeyLength = 16;
			}
			else
			{
				encryptionKeyLength = 10;
			}
		}

		private void CheckPasswords()
		{
			if (passwordPBytes == null)
			{
				Array.Copy(extraPad, 0, passwordPBytes2, 0, 32);
			}
			else
			{
				Array.Copy(passwordPBytes, 0, passwordPBytes2, 0, Math.Min(passwordPBytes.Length, 32));
				if (passwordPBytes.Length < 32)
				{
					Array.Copy(extraPad, 0, passwordPBytes2, userPassword.Length, 32 - passwordPBytes.Length);
				}
			}
			byte[] tmpO = ownerPassword == null ? null : GlobalHelpers.PreparePassword(ownerPassword);
			if (tmpO == null || tmpO.Length == 0)
			{
				Array.Copy(extraPad, 0, ownerPasswordBytes, 0, 32);
			}
			else
			{
				Array.Copy(tmpO, 0, ownerPasswordBytes, 0, Math.Min(tmpO.Length, 32));
				if (ownerPassword.Length < 32)
				{
					Array.Copy(extraPad, 0, ownerPasswordBytes, ownerPassword.Length, 32 - ownerPassword.Length);
				}
			}
		}

		private void CreateEncryptionKey2()
		{
			if (keyLength == 128)
			{
				documentKeyBytes = new byte[16];
			}
			else
			{
				documentKeyBytes = new byte[5];
			}

			MemoryStream encryptionKey = new MemoryStream();
			encryptionKey.Write(passwordPBytes2, 0, passwordPBytes2.Length);
			encryptionKey.Write(ownerKey, 0, ownerKey.Length);
			long t = Permissions;
			byte[] tmp = new byte[4];
			tmp[0] = (byte)t;
			tmp[1] = (byte)(t >> 8);
			tmp[2] = (byte)(t >> 16);
			tmp[3] = (byte)(t >> 24);
			encryptionKey.Write(tmp, 0, 4);
			if (documentID != null)
			{
				encryptionKey.Write(documentID, 0, documentID.Length);
			}
			if (encryptMetadata == false)
			{
				encryptionKey.WriteByte((byte)0xFF);
				encryptionKey.WriteByte((byte)0xFF);
				encryptionKey.WriteByte((byte)0xFF);
				encryptionKey.WriteByte((byte)0xFF);
			}
			byte[] digest = this.encryptData.ComputeMD5(encryptionKey.ToArray());

			Array.Copy(digest, 0, documentKeyBytes, 0, documentKeyBytes.Length);
			if (keyLength == 128 || revision == 3)
			{
				for (int k = 0; k < 50; k++)
				{
					Array.Copy(this.encryptData.ComputeMD5(documentKeyBytes), 0, documentKeyBytes, 0, documentKeyBytes.Length);
					encryptData.InitializeDigest();
				}
			}
		}

		private void ComputeOwnerKey(byte[] ownerKeyBytes)
		{
			if (ownerKeyBytes == null)
			{
				byte[] digest = encryptData.ComputeMD5(ownerPasswordBytes);
				if (keyLength == 128 || revision == 3)
				{
					for (int k = 0; k < 50; k++)
					{
						digest = encryptData.ComputeMD5(digest);
					}
				}
				byte[] rc4Key = new byte[keyLength == 128 ? 16 : 5];
				Array.Copy(digest, 0, rc4Key, 0, rc4Key.Length);
				SetupRC4(rc4Key, 0, rc4Key.Length);
				EncryptRC4(passwordPBytes2, 0, ownerKey.Length, ownerKey);
				if (keyLength == 128 || revision == 3)
				{
					for (int k = 1; k < 20; ++k)
					{
						for (int i = 0; i < rc4Key.Length; i++)
						{
							rc4Key[i] = (byte)(digest[i] ^ k);
						}
						SetupRC4(rc4Key, 0, rc4Key.Length);
						EncryptRC4(ownerKey, 0, ownerKey.Length, ownerKey);
					}
				}
			}
			else
			{
				Array.Copy(ownerKeyBytes, 0, ownerKey, 0, ownerKey.Length);
			}
		}

		private void ComputeUserKey()
		{
			if (keyLength == 128 || revision == 3)
			{
				MemoryStream userH = new MemoryStream();
				userH.Write(extraPad, 0, extraPad.Length);
				if (documentID != null)
				{
					userH.Write(documentID, 0, documentID.Length);
				}
				byte[] digest;
				digest = encryptData.ComputeMD5(userH.ToArray());
				Array.Copy(digest, 0, userKey, 0, 16);
				SetupRC4(documentKeyBytes, 0, documentKeyBytes.Length);
				EncryptRC4(userKey, 0, userKey.Length, userKey);
				for (int k = 1; k < 20; ++k)
				{
					for (int i = 0; i < documentKeyBytes.Length; i++)
					{
						digest[i] = (byte)(documentKeyBytes[i] ^ k);
					}
					SetupRC4(digest, 0, documentKeyBytes.Length);
					EncryptRC4(userKey, 0, 16, userKey);
				}
				byte[] padding = new byte[16];
				using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
				{
					rnd.GetBytes(padding);
				}
				Array.Copy(padding, 0, userKey, 16, 16);
			}
			else
			{
				SetupRC4(documentKeyBytes, 0, documentKeyBytes.Length);
				EncryptRC4(extraPad, 0, extraPad.Length, userKey);
			}
		}

		/// <summary>
		/// Gets encryption key
		/// </summary>
		/// <param name="objectID">Object number.</param>
		/// <param name="generationNumber">Object generation number.</param>
		/// <param name="salt">Optional salt appended to the key data.</param>
		/// <returns>Object encryption key.</returns>
		protected byte[] GetObjectEncryptionKey(int objectID, int generationNumber, byte[] salt)
		{
			byte[] extra = new byte[5];
			extra[0] = (byte)(objectID);
			extra[1] = (byte)(objectID >> 8);
			extra[2] = (byte)(objectID >> 16);
			extra[3] = (byte)(generationNumber);
			extra[4] = (byte)(generationNumber >> 8);
			MemoryStream keyStream = new MemoryStream();
			keyStream.Write(documentKeyBytes, 0, documentKeyBytes.Length);
			keyStream.Write(extra, 0, extra.Length);
			if (salt != null)
			{
				keyStream.Write(salt, 0, salt.Length);
			}
			byte[] digest =
				encryptData.ComputeMD5(keyStream.ToArray());
			byte[] key = new byte[encryptionKeyLength];
			Array.Copy(digest, 0, key, 0, encryptionKeyLength);
			return key;
		}

		/// <summary>
		/// simpel bare bone RC4 implementation
		/// </summary>
		/// <param name="key"></param>
		/// <param name="offset"></param>
		/// <param name="length"></param>
		protected void SetupRC4(byte[] key, int offset, int length)
		{
			int i = 0, index1 = 0;
			for (int k = 0; k < 256; ++k)
			{
				stateRC4[k] = (byte)k;
			}
			for (int k = 0; k < 256; ++k)
			{
				index1 = (byte)(key[i + offset] + stateRC4[k] + index1);
				byte tmp = stateRC4[k];
				stateRC4[k] = stateRC4[index1];
				stateRC4[index1] = tmp;
				i = (i + 1) % length;
			}
		}

		/// <summary>
		/// Encrypts data with the RC4 state prepared by SetupRC4.
		/// </summary>
		/// <param name="dataIn">Input data.</param>
		/// <param name="offset">Offset in the input data.</param>
		/// <param name="length">Number of bytes to process.</param>
		/// <param name="dataOut">Output buffer.</param>
		protected void EncryptRC4(byte[] dataIn, int offset, int length, byte[] dataOut)
		{
			length += offset;
			byte index1 = 0, t;
			int index2 = 0;
			for (int k = offset; k < length; ++k)
			{
				index1 = (byte)((index1 + 1) & 0xff);
				index2 = (byte)((stateRC4[index1] + index2) & 0xff);
				t = stateRC4[index1];
				stateRC4[index1] = stateRC4[index2];
				stateRC4[index2] = t;
				dataOut[k - offset] = (byte)(dataIn[k] ^ stateRC4[(stateRC4[index1] + stateRC4[index2]) & 0xff]);
			}
		}

		internal bool ValidateUserPassword(byte[] userKeyValue, byte[] ownerKeyValue)
		{
			bool tmp = true;
			if (keyLength == 256)
			{
				byte[] vs = new byte[8];
				byte[] ved = new byte[8];
				Array.Copy(userKeyValue, 32, vs, 0, 8);
				Array.Copy(userKeyValue, 40, ved, 0, 8);
				var pcb = userPassword ?? "";
				var authPassword = DirectoryList.SaslPrep(pcb);

				byte[] vsv = Encoding.UTF8.GetBytes(authPassword);
				int vsvl = (vsv.Length > 127) ? 127 : vsv.Length;

				byte[] hash = new byte[vsvl + 8];
				Array.Copy(vsv, 0, hash, 0, vsvl);
				Array.Copy(vs, 0, hash, vsvl, 8);
				Sha256Digest enc = new Sha256Digest();
				byte[] hashResult = enc.ComputeHash(hash);

				// algorithm 2.B hash calculation - BLACK MAGIC!
				if (this.revision == 6)
				{
					// check whether password is longer than 127 bytes and truncate if needed
					if (vsvl < vsv.Length)
					{
						byte[] tmp2 = new byte[vsvl];
						Buffer.BlockCopy(vsv, 0, tmp2, 0, vsvl);
						vsv = tmp2;
					}

					hashResult = ComputeStrongHash(vsv, hashResult, null);
				}

				for (int k = 0; k < 32; ++k)
				{
					if (userKeyValue[k] != hashResult[k])
					{
						tmp = false;
						break;
					}
				}
			}
			else
			{
				InitializeEncryption(ownerKeyValue);
				for (int k = 0; k < (revision == 3 || keyLength == 128 ? 16 : 32); ++k)
				{
					if (userKeyValue[k] != userKey[k])
					{
						tmp = false;
						break;
					}
				}
			}
			return tmp;
		}

		internal bool ValidateOwnerPassword(byte[] userKeyValue, byte[] ownerKeyValue)
		{
			if (keyLength == 256)
			{
				byte[] vs = new byte[8];
				byte[] ved = new byte[8];
				Array.Copy(ownerKeyValue, 32, vs, 0, 8);
				Array.Copy(ownerKeyValue, 40, ved, 0, 8);
				var pcb = ownerPassword ?? "";
				var authPassword = DirectoryList.SaslPrep(pcb);

				byte[] vsv = Encoding.UTF8.GetBytes(authPassword);
				int vsvl = (vsv.Length > 127) ? 127 : vsv.Length;

				var hash = new byte[vsvl + 8 + 48];
				Array.Copy(vsv, 0, hash, 0, vsvl);
				Array.Copy(vs, 0, hash, vsvl, 8);
				Array.Copy(userKeyValue, 0, hash, vsvl + 8, 48);
				Sha256Digest enc = new Sha256Digest();
				byte[] hashResult = enc.ComputeHash(hash);

				// algorithm 2.B hash calculation - BLACK MAGIC!
				if (this.revision == 6)
				{
					// check whether user key is longer than 48 byte and truncate if needed
					if (userKeyValue.Length > 48)
					{
						byte[] tmp = new byte[48];
						Buffer.BlockCopy(userKeyValue, 0, tmp, 0, 48);
						userKeyValue = tmp;
					}

					// check whether password is corrupted in case it is longer than 127 bytes
					if (vsvl < vsv.Length)
					{
						byte[] tmp = new byte[vsvl];
						Buffer.BlockCopy(vsv, 0, tmp, 0, vsvl);
						vsv = tmp;
					}
					hashResult = ComputeStrongHash(vsv, hashResult, userKeyValue);
				}

				bool result = true;
				for (int k = 0; k < 32; ++k)
				{
					if (ownerKeyValue[k] != hashResult[k])
					{
						result = false;
						break;
					}
				}
				return result;
			}
			else
			{
				encryptData = new Md5Digest();
				CheckPasswords();

				byte[] digest = encryptData.ComputeMD5(ownerPasswordBytes);
				if (keyLength == 128 || revision == 3)
				{
					for (int k = 0; k < 50; k++)
					{
						digest = encryptData.ComputeMD5(digest);
					}
				}
				byte[] rc4Key = new byte[keyLength == 128 ? 16 : 5];
				Array.Copy(digest, 0, rc4Key, 0, rc4Key.Length);

				byte[] decryptedPassword = new byte[32];
				if (keyLength == 40 && revision != 3)
				{
					SetupRC4(rc4Key, 0, rc4Key.Length);
					EncryptRC4(ownerKeyValue, 0, decryptedPassword.Length, decryptedPassword);
				}
				else
				{
					Array.Copy(ownerKeyValue, 0, decryptedPassword, 0, decryptedPassword.Length);
					for (int k = 19; k >= 0; k--)
					{
						for (int i = 0; i < rc4Key.Length; i++)
						{
							rc4Key[i] = (byte)(digest[i] ^ k);
						}
						SetupRC4(rc4Key, 0, rc4Key.Length);
						EncryptRC4(decryptedPassword, 0, decryptedPassword.Length, decryptedPassword);
					}
				}

				passwordPBytes = decryptedPassword;
				return ValidateUserPassword(userKeyValue, ownerKeyValue);
			}
		}

		/// <summary>
		/// Method implements algorithm 2.B hash calculation. 
		/// </summary>
		/// <param name="password">Password bytes.</param>
		/// <param name="k">Initial hash.</param>
		/// <param name="u">Optional user key data.</param>
		/// <returns>Computed hash, at most 32 bytes long.</returns>
		protected byte[] ComputeStrongHash(byte[] password, byte[] k, byte[] u)
		{
			// initialize hash algorithms
			var oEngines = new HashDigest[3];

			// SHA 256 hashing algorithm
			oEngines[0] = new Sha256Digest();

			// SHA 384 hashing algorithm
			oEngines[1] = new Sha2Digest(384);

			// SHA 512 hashing algorithm
			oEngines[2] = new Sha2Digest(512);

			// initialize our input buffer to use it instead of arrays
			byte[] inputBuffer = new byte[65536];

			byte[] key = new byte[16];
			byte[] iv = new byte[16];

			int inputBufferLength = 0;
			int round = 0;

			int inBuffLength = 1;

			byte[] encryptedData = new byte[65536];

			while (round < 64 || round - 32 < encryptedData[inBuffLength - 1])
			{
				inputBufferLength = 0;

				// In this step we build input array of following data:
				// SHA-256/SHA-384/SHA-512(password + k + u) repeated 64 times  

				// put 64 times password + K (+u) in the inBuffer array - 64*(128 + 48 + 48)
				// if requested password will be padded with u
				// if not data from u will be ignored
				for (int i = 0; i < 64; ++i)
				{
					Buffer.BlockCopy(password, 0, inputBuffer, inputBufferLength, password.Length);
					inputBufferLength += password.Length;

					Buffer.BlockCopy(k, 0, inputBuffer, inputBufferLength, k.Length);
					inputBufferLength += k.Length;

					if (u != null)
					{
						Buffer.BlockCopy(u, 0, inputBuffer, inputBufferLength, u.Length);
						inputBufferLength += u.Length;
					}
				}

				// use first 16 bytes as a key
				inBuffLength = inputBufferLength;
				Buffer.BlockCopy(k, 0, key, 0, 16);

				// use second 16 bytes as an initial value
				Buffer.BlockCopy(k, 16, iv, 0, 16);

				// encrypt input buffer with AES128/CBC/NoPAdding algorithm
				var oRc = new AesCipher();
				oRc.InitializeCBC(true, iv, key);

				inputBufferLength = 0;

				while (inputBufferLength < inBuffLength)
				{
					oRc.Encrypt(inputBuffer, inputBufferLength, encryptedData, inputBufferLength);
					inputBufferLength += 16;
				}

				// take first 16 bytes of the output array
				// apply modulus operation on its set of bytes
				// this indicates which algorithm need to be used
				int hashAlgorithmIndex = 0;

				for (int i = 0; i < 16; i++)
				{
					hashAlgorithmIndex %= 3;
					hashAlgorithmIndex += (encryptedData[i] % 3);
					hashAlgorithmIndex %= 3;

					// https://stackoverflow.com/a/3579674/2839227
					// possibly modulo based result saturation - as example:
					// (1 + 255) % 3 = 2 % 3 = 2
					// but
					// ((1 + 255) % 3 + 5) % 3 = (1 + 5) % 3 = 6 % 3 = 0
				}

				// now calculate hash of output array with hash algorithm variable
				k = oEngines[hashAlgorithmIndex].ComputeHash(encryptedData, 0, inBuffLength);

				round++;
			}

			// check whether key is longer than 32 byte and truncate if needed
			if (k.Length > 32)
			{
				byte[] tmp = new byte[32];
				Buffer.BlockCopy(k, 0, tmp, 0, 32);
				k = tmp;
			}

			return k;
		}

		/// <summary>
		/// Decrypt bytes with the current security handler algorithm. Not supported in Mivoza.Pdf, stub implementation.
		/// </summary>
		/// <param name="bytes">Data to decrypt.</param>
		/// <param name="number">Object number.</param>
		/// <param name="generation">Object generation number.</param>
		/// <returns>The input data.</returns>
		internal override byte[] Decrypt(byte[] bytes, int number, int generation)
		{
			return bytes;
		}

		/// <summary>
		/// Encrypt bytes with the security handler encryption algorithm. Not supported in Mivoza.Pdf, stub implementation.
		/// </summary>
		/// <param name="bytes">Data to encrypt.</param>
		/// <param name="number">Object number.</param>
		/// <param name="generation">Object generation number.</param>
		/// <returns>The input data.</returns>
		internal override byte[] Encrypt(byte[] bytes, int number, int generation)
		{
			return bytes;
		}

		/// <summary>
		/// Gets Encryption cos dictionary.
		/// </summary>
		/// <returns>Encryption dictionary.</returns>
		internal override PdfCosDictionaryContainer GetEncryptionDictionary()
		{
			var dic = new PdfCosDictionaryContainer();

			dic[PdfNames.Filter] = PdfNames.Standard;
			dic[PdfNames.Length] = new PdfCosNumber(keyLength);
			dic[PdfNames.O] = new PdfCosString(ownerKey);
			dic[PdfNames.U] = new PdfCosString(userKey);
			dic[PdfNames.P] = new PdfCosNumber((int)Permissions);
			return dic;
		}

		/// <summary>
		/// Adds the standard crypt filter (StdCF, used at document open) with the given method for streams and strings.
		/// </summary>
		internal void AddStandardCryptFilter(PdfCosDictionaryContainer dic, string method)
		{
			PdfCosDictionary filter = new PdfCosDictionary();
			filter["/CFM"] = new PdfCosName(method);
			filter["/AuthEvent"] = new PdfCosName("/DocOpen");
			filter["/Length"] = new PdfCosNumber(KeySize / 8);
			PdfCosDictionary filters = new PdfCosDictionary();
			filters["/StdCF"] = filter;
			dic["/CF"] = filters;
			dic["/StmF"] = new PdfCosName("/StdCF");
			dic["/StrF"] = new PdfCosName("/StdCF");
		}

		/// <summary>
		/// Creates security handler based on the encryption dictionary.
		/// </summary>
		/// <param name="encryptionDictionary">Encryption dictionary.</param>
		/// <param name="fileIDArray">Document file identifier.</param>
		/// <param name="password">Password used to open the document.</param>
		/// <returns>Security handler.</returns>
		internal static PdfSecurityHandler CreateSecurityHandler(PdfCosDictionaryContainer encryptionDictionary,
			byte[] fileIDArray, string password)
		{
			if (encryptionDictionary == null)
			{
				return new WindowSerializer();
			}

			byte[] userKey;
			byte[] ownerKey;
			byte[] userKeyEncryptionKey;
			byte[] ownerKeyEncryptionKey;
			byte[] ownerPermissions;

			var securityHandler = ProcessEncryptionDictionary(encryptionDictionary, fileIDArray, password, out userKey, out ownerKey, out userKeyEncryptionKey, out ownerKeyEncryptionKey, out ownerPermissions);

			//check passwords
			var userKeyValidationResult = securityHandler.ValidateUserPassword(userKey, ownerKey);
			if (userKeyValidationResult == false)
			{
				var ownerKeyValidationResult = securityHandler.ValidateOwnerPassword(userKey, ownerKey);

				//if both user password and owner passwords has not passed, we cannot decrypt the data
				if (ownerKeyValidationResult == false)
				{
					throw new PdfInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
				}
			}

			//2.A and 2.B decryption support
			if (securityHandler.KeySize == 256)
			{
				var securityHandler256 = securityHandler as PdfAesSecurityHandler;
				securityHandler256.DecryptUserKeyOrOwnerKey(userKeyValidationResult, userKey, userKeyEncryptionKey, ownerKey, ownerKeyEncryptionKey, ownerPermissions);
			}
			return securityHandler;
		}

		internal static PdfStandardSecurityHandler ProcessEncryptionDictionary(PdfCosDictionaryContainer encryptionDictionary, byte[] fileIDArray, string password, out byte[] userKey, out byte[] ownerKey, out byte[] userKeyEncryptionKey, out byte[] ownerKeyEncryptionKey, out byte[] ownerPermissions)
		{
			if (encryptionDictionary.GetKeyValueAsString("/Filter", "") != "/Standard")
			{
				throw new PdfEncryptionException("Unknown encryption filter.");
			}

			var version = encryptionDictionary.GetKeyValueAsInt("/V", -1);
			var revision = encryptionDictionary.GetKeyValueAsInt("/R", -1);

			if (!((version == 1) && (revision == 2))
				&& !((version == 1) && (revision == 3))
				&& !((version == 2) && (revision == 3))
				&& !((version == 2) && (revision == 2))
				&& !((version == 5) && (revision == 5))
				&& !((version == 5) && (revision == 6))
				&& !((version == 4) && (revision == 4)))
			{
				throw new PdfEncryptionException("Unknown encryption algorithm.");
			}

			var permissions = (long)encryptionDictionary.GetKeyValueAsNumber("/P", -1d);
			int keyLength = encryptionDictionary.GetKeyValueAsInt("/Length", version == 5 ? 256 : version == 4 ? 128 : 40);

			userKey = encryptionDictionary.GetKeyValueAsByteArray("/U", null);

			if (userKey == null)
			{
				throw new PdfEncryptionException("/U key is mising.");
			}

			ownerKey = encryptionDictionary.GetKeyValueAsByteArray("/O", null);
			userKeyEncryptionKey = encryptionDictionary.GetKeyValueAsByteArray("/UE", null);
			ownerKeyEncryptionKey = encryptionDictionary.GetKeyValueAsByteArray("/OE", null);
			ownerPermissions = encryptionDictionary.GetKeyValueAsByteArray("/Perms", null);

			PdfStandardSecurityHandler securityHandler = null;

			if ((version == 4 && revision == 4) || (version == 5 && revision == 6) || (version == 5 && revision == 5))
			{
				var standardCryptFilterName = encryptionDictionary.GetKeyValueAsString("/StmF", "");
				var cryptFilterDictionary = encryptionDictionary[PdfNames.CF] as PdfCosDictionary;
				if (cryptFilterDictionary != null)
				{
					var standardCryptFilter = cryptFilterDictionary[standardCryptFilterName] as PdfCosDictionary;
					if (standardCryptFilter != null)
					{
						var cryptMethod = standardCryptFilter.GetKeyValueAsString("/CFM", "");
						if (cryptMethod == "/AESV2" || cryptMethod == "/AESV3")
						{
							securityHandler = new PdfAesSecurityHandler();
							if (revision == 6)
							{
								(securityHandler as PdfAesSecurityHandler).UseEnhancedPasswordValidation = true;
							}
						}
						else
						{
							securityHandler = new PdfRc4SecurityHandler();
						}
					}
				}

				if (securityHandler == null)
				{
					if (version == 5)
					{
						securityHandler = new PdfAesSecurityHandler();
						(securityHandler as PdfAesSecurityHandler).UseEnhancedPasswordValidation = revision == 6;
					}
					else
					{
						securityHandler = new PdfRc4SecurityHandler();
					}
				}

				securityHandler.EncryptMetadata = encryptionDictionary.GetKeyValueAsBool("/EncryptMetadata", true);
			}
			else
			{
				securityHandler = new PdfRc4SecurityHandler();
			}

			securityHandler.Permissions = permissions;
			securityHandler.Revision = revision;
			securityHandler.UserPassword = password;
			securityHandler.OwnerPassword = password;
			securityHandler.DocumentID = fileIDArray;

			if (version == 1)
			{
				securityHandler.KeySize = 40;
			}
			else
			{
				securityHandler.KeySize = keyLength;
			}

			int requiredKeyLength = securityHandler.KeySize == 256 ? 48 : 32;
			if (userKey.Length < requiredKeyLength)
			{
				throw new PdfEncryptionException("/U key is invalid.");
			}
			if (ownerKey == null || ownerKey.Length < requiredKeyLength)
			{
				throw new PdfEncryptionException("/O key is invalid.");
			}

			return securityHandler;
		}

		#endregion
	}
}
