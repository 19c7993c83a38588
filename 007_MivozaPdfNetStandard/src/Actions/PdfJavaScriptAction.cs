/*
 * Keeps a JavaScript action's script under /JS as a stream of UTF-16 big-endian text with a byte
 * order mark. The internal constructor turns a /JS string read from an existing dictionary into
 * such a stream. Script decodes that stream on read and rewrites it on write, and encoded scripts
 * over 64 bytes pass through LineType.FlateEncode and get a FlateDecode filter.
 */
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents an action that embeds javascript code.
	/// </summary>
	public class PdfJavaScriptAction : PdfAction
	{
		/// <summary>
		/// Initializes a new instance of the PdfJavaScriptAction class.
		/// </summary>
		public PdfJavaScriptAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.JavaScript;
		}

		internal PdfJavaScriptAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
			PdfCosStream stream = aCosAction[PdfNames.JS] as PdfCosStream;

			// A /JS that is already a stream is kept as is; otherwise an empty or absent script
			// still gets an empty stream under /JS.
			if (stream == null)
			{
				stream = new PdfCosStream();

				string script = aCosAction.GetKeyValueAsString("/JS", string.Empty);

				if (script != string.Empty)
				{
					// Each character takes two bytes after the two-byte mark, so a 31-character
					// script gives 64 bytes and is stored raw, while 32 characters give 66 bytes
					// and are compressed.
					byte[] scriptBytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + script);

					if (scriptBytes.Length > 64)
					{
						stream.InternalStream = LineType.FlateEncode(new MemoryStream(scriptBytes));
						stream[PdfNames.Filter] = PdfNames.FlateDecode;
					}
					else
					{
						stream.Stream = scriptBytes;
					}
				}

				aCosAction[PdfNames.JS] = stream;
			}
		}

		/// <summary>
		/// Gets or sets the script that is to be executed in Adobe Acrobat implementation of PDF.
		/// </summary>
		public string Script
		{
			get
			{
				PdfCosStream stream = this.CosAction[PdfNames.JS] as PdfCosStream;

				if (stream == null)
				{
					return string.Empty;
				}

				// The stream's decoded bytes are turned back into text by
				// ProjectTable.DecodeTextString.
				PdfBlockStream blockStream = stream.DecodedStream as PdfBlockStream;

				byte[] bytes = blockStream.ToArray();

				return ProjectTable.DecodeTextString(bytes, 0, bytes.Length);
			}
			set
			{
				// Null is stored as an empty script, which still encodes to the two mark bytes.
				if (value == null)
				{
					value = string.Empty;
				}

				PdfCosStream stream = this.CosAction[PdfNames.JS] as PdfCosStream;

				if (stream == null)
				{
					stream = new PdfCosStream();
					this.CosAction[PdfNames.JS] = stream;
				}

				byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + value);

				if (bytes.Length > 64)
				{
					stream.InternalStream = LineType.FlateEncode(new MemoryStream(bytes));
					stream[PdfNames.Filter] = PdfNames.FlateDecode;
				}
				else
				{
					// Short scripts get a new unfiltered stream stored under /JS.
					stream = new PdfCosStream();
					this.CosAction[PdfNames.JS] = stream;
					stream.InternalStream = new PdfBlockStream();
					stream.InternalStream.Write(bytes, 0, bytes.Length);
				}
			}
		}
	}
}
