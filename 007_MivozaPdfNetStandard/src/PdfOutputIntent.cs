/*
 * Wraps a PDF output-intent dictionary so callers can read and edit its entries through typed
 * properties, with each setter writing straight into the underlying COS dictionary. The
 * constructor that takes an existing dictionary rebuilds the destination profile as an ICC colour
 * space, and the profile setter writes that colour space's stream entry back, so a profile
 * survives a load and save round trip. The public constructor starts from an empty container, then
 * fills in the type and a default condition identifier.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf
{
	public class PdfOutputIntent
	{
		private PdfCosDictionary _outputIntentDict;

		private PdfIccColorSpace _destOutputProfile;

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _outputIntentDict;
			}
			set
			{
				_outputIntentDict = value;
			}
		}

		/// <summary>
		/// Maps the /S name to the enum; names come back from the dictionary as text with a leading
		/// slash, and a missing key reads as an empty string, which gives Unknown.
		/// </summary>
		public PdfOutputIntentType Type
		{
			get
			{
				PdfOutputIntentType result = PdfOutputIntentType.Unknown;
				string keyValueAsString = _outputIntentDict.GetKeyValueAsString(PdfNames.S, "");
				if (keyValueAsString == "/GTS_PDFX")
				{
					result = PdfOutputIntentType.PdfX;
				}
				else if (keyValueAsString == "/GTS_PDFA1")
				{
					result = PdfOutputIntentType.PdfA1;
				}
				return result;
			}
			set
			{
				// Unknown has no name to write, so it is rejected rather than stored.
				if (value == PdfOutputIntentType.Unknown)
				{
					throw new ArgumentOutOfRangeException("Type", "Output intent type cannot be unknown.");
				}
				switch (value)
				{
				case PdfOutputIntentType.PdfX:
					_outputIntentDict[PdfNames.S] = PdfNames.GTS_PDFX;
					break;
				case PdfOutputIntentType.PdfA1:
					_outputIntentDict[PdfNames.S] = PdfNames.GTS_PDFA1;
					break;
				}
			}
		}

		public string OutputCondition
		{
			get
			{
				return _outputIntentDict.GetKeyValueAsString(PdfNames.OutputCondition, null);
			}
			set
			{
				// Assigning null to the key clears the entry instead of writing an empty string.
				if (value == null)
				{
					_outputIntentDict[PdfNames.OutputCondition] = null;
					return;
				}
				_outputIntentDict[PdfNames.OutputCondition] = new PdfCosString(value);
			}
		}

		public string OutputConditionIdentifier
		{
			get
			{
				return _outputIntentDict.GetKeyValueAsString(PdfNames.OutputConditionIdentifier, null);
			}
			set
			{
				// Both null and empty are rejected, so this entry can never be cleared through the
				// property.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("OutputConditionIdentified");
				}
				_outputIntentDict[PdfNames.OutputConditionIdentifier] = new PdfCosString(value);
			}
		}

		public string RegistryName
		{
			get
			{
				return _outputIntentDict.GetKeyValueAsString(PdfNames.RegistryName, null);
			}
			set
			{
				if (value == null)
				{
					_outputIntentDict[PdfNames.RegistryName] = null;
					return;
				}
				_outputIntentDict[PdfNames.RegistryName] = new PdfCosString(value);
			}
		}

		public string Info
		{
			get
			{
				return _outputIntentDict.GetKeyValueAsString(PdfNames.Info, null);
			}
			set
			{
				if (value == null)
				{
					_outputIntentDict[PdfNames.Info] = null;
					return;
				}
				_outputIntentDict[PdfNames.Info] = new PdfCosString(value);
			}
		}

		public PdfIccColorSpace DestinationOutputProfile
		{
			get
			{
				return _destOutputProfile;
			}
			set
			{
				_destOutputProfile = value;
				if (_destOutputProfile == null)
				{
					_outputIntentDict[PdfNames.DestOutputProfile] = null;
				}
				else
				{
					_outputIntentDict[PdfNames.DestOutputProfile] = _destOutputProfile.ColorSpaceArray[1];
				}
			}
		}

		/// <summary>
		/// Chains to the internal constructor with an empty container, so no profile is found
		/// there; it then sets /Type and the "Custom" identifier.
		/// </summary>
		public PdfOutputIntent()
			: this((PdfCosDictionary)new PdfCosDictionaryContainer())
		{
			_outputIntentDict[PdfNames.Type] = PdfNames.OutputIntent;
			OutputConditionIdentifier = "Custom";
		}

		internal PdfOutputIntent(PdfCosDictionary outputIntentDict)
		{
			_outputIntentDict = outputIntentDict;
			// Any existing profile is wrapped back into an [/ICCBased dict] array so that it
			// matches the form the setter unpacks.
			PdfCosDictionary pdfCosDictionary = _outputIntentDict[PdfNames.DestOutputProfile] as PdfCosDictionary;
			if (pdfCosDictionary != null)
			{
				PdfCosArray pdfCosArray = new PdfCosArray();
				pdfCosArray.Add(PdfNames.ICCBased);
				pdfCosArray.Add(pdfCosDictionary);
				_destOutputProfile = new PdfIccColorSpace(pdfCosArray);
			}
		}
	}
}
