/*
 * Wraps a developer-extension dictionary holding an extension level and a base PDF version,
 * mapping the version between the enum and its name entry. The developer identifier is kept in a
 * separate name object that starts as /ADBE and is not written into the dictionary by this class.
 * The public constructors build a new dictionary and set a level and version, and the
 * three-argument one then overwrites the defaults from the parameterless constructor.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfVersionExtension
	{
		private PdfCosDictionary _versionExtensionDict;

		private PdfCosName _extensionDeveloperIdentifier;

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _versionExtensionDict;
			}
			set
			{
				_versionExtensionDict = value;
			}
		}

		/// <summary>
		/// Reads and writes the Value of the cached name object, not an entry in the dictionary.
		/// </summary>
		public string ExtensionDeveloperID
		{
			get
			{
				return _extensionDeveloperIdentifier.Value;
			}
			set
			{
				_extensionDeveloperIdentifier.Value = value;
			}
		}

		public int Level
		{
			get
			{
				// A missing /ExtensionLevel reads as 0.
				return _versionExtensionDict.GetKeyValueAsInt(PdfNames.ExtensionLevel, 0);
			}
			set
			{
				// Negative levels are clamped, so setting -2 stores 0.
				if (value < 0)
				{
					value = 0;
				}
				_versionExtensionDict[PdfNames.ExtensionLevel] = new PdfCosNumber(value);
			}
		}

		public PdfVersion PdfVersion
		{
			get
			{
				PdfVersion result = PdfVersion.Unknown;
				// Version names are compared as text with their leading slash; a missing or
				// unlisted name gives Unknown.
				string keyValueAsString = _versionExtensionDict.GetKeyValueAsString(PdfNames.BaseVersion, "");
				switch (keyValueAsString)
				{
				case "/1.0":
					result = PdfVersion.Version10;
					break;
				case "/1.1":
					result = PdfVersion.Version11;
					break;
				case "/1.2":
					result = PdfVersion.Version12;
					break;
				case "/1.3":
					result = PdfVersion.Version13;
					break;
				case "/1.4":
					result = PdfVersion.Version14;
					break;
				case "/1.5":
					result = PdfVersion.Version15;
					break;
				case "/1.6":
					result = PdfVersion.Version16;
					break;
				case "/1.7":
					result = PdfVersion.Version17;
					break;
				}
				return result;
			}
			set
			{
				if (value == PdfVersion.Unknown)
				{
					throw new System.ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
				}
				// /1.4 is the fallback for any non-Unknown value that none of the cases below
				// match.
				string text = "/1.4";
				switch (value)
				{
				case PdfVersion.Version10:
					text = "/1.0";
					break;
				case PdfVersion.Version11:
					text = "/1.1";
					break;
				case PdfVersion.Version12:
					text = "/1.2";
					break;
				case PdfVersion.Version13:
					text = "/1.3";
					break;
				case PdfVersion.Version14:
					text = "/1.4";
					break;
				case PdfVersion.Version15:
					text = "/1.5";
					break;
				case PdfVersion.Version16:
					text = "/1.6";
					break;
				case PdfVersion.Version17:
					text = "/1.7";
					break;
				}
				_versionExtensionDict[PdfNames.BaseVersion] = new PdfCosName(text);
			}
		}

		/// <summary>
		/// Chains to the internal constructor for the fresh dictionary and the developer name, then
		/// writes level 3 and base version 1.7.
		/// </summary>
		public PdfVersionExtension()
			: this(new PdfCosDictionary())
		{
			Level = 3;
			PdfVersion = PdfVersion.Version17;
		}

		/// <summary>
		/// Calling this() first creates the dictionary and the name object, so the setters below
		/// have something to write to.
		/// </summary>
		public PdfVersionExtension(string extensionDeveloperID, int level, PdfVersion version)
			: this()
		{
			ExtensionDeveloperID = extensionDeveloperID;
			Level = level;
			PdfVersion = version;
		}

		internal PdfVersionExtension(PdfCosDictionary versionExtensionDict)
		{
			_versionExtensionDict = versionExtensionDict;
			// Created here so that every constructor path leaves the developer name non-null
			// before ExtensionDeveloperID is used.
			_extensionDeveloperIdentifier = new PdfCosName("/ADBE");
		}
	}
}
