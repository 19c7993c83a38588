/*
 * Collects the tag entries of one TIFF frame and turns its pixel data into a PDF image stream,
 * adding a soft mask when extra samples are present. Nothing in this class adds to the entry
 * dictionary; it is exposed through Entries, and the Read methods use those entries to fetch
 * offsets, byte counts, color map, bits per sample and extra samples from the shared reader.
 * CreateImageStream stores the photometric, compression and predictor values in fields, then
 * BuildImageStream either re-encodes strips already loaded in memory or, when deferData is set,
 * attaches WriteImageData and WriteMaskData as write callbacks. Those callbacks read strips
 * straight from the source stream later, so the fields set by CreateImageStream must still hold
 * when they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	#region SelectionHelper
	/// <summary>
	/// Holds the per-frame state shared by the reading methods, CreateImageStream and the deferred
	/// write callbacks, so one instance serves one frame.
	/// </summary>
	internal class SelectionHelper
	{
		#region fields

		/// <summary>
		/// When true, strip bytes are not copied into the PDF stream up front; the stream instead
		/// gets a callback that reads and encodes them at write time.
		/// </summary>
		private bool deferData;
		/// <summary>
		/// Set by CreateImageStream and read again by WriteImageData and WriteMaskData to pick
		/// their decode path.
		/// </summary>
		private NodeSet compressionScheme;
		/// <summary>
		/// Photometric value taken from the DatabaseScope.propStoreInitialized entry; it picks the
		/// color space and, in WriteImageData, the component count used to undo the predictor.
		/// </summary>
		private ClientHelper photometric;
		/// <summary>
		/// Predictor value, 1 unless a DatabaseScope.nameList entry exists; the value 2 turns on
		/// undoing the horizontal differences in the deferred writers.
		/// </summary>
		private int filterDisposed;
		private StreamOptions reader;
		/// <summary>
		/// Entry values keyed by tag; each AssemblyToken carries a Count, a FieldType and a Value
		/// that is either the datum itself (Count 1) or a file position of an array.
		/// </summary>
		private Dictionary<DatabaseScope, AssemblyToken> entries = null;
		/// <summary>
		/// Parallel arrays filled by ReadStripOffsetsAndByteCounts; stripOffsets is set to null
		/// when their lengths differ, and every consumer treats null as "no strips".
		/// </summary>
		private uint[] stripOffsets, stripByteCounts;
		/// <summary>
		/// Raw segment bytes loaded by ReadStrips and ReadTiles; managerLength is the list exposed
		/// as Tiles.
		/// </summary>
		private List<byte[]> strips, managerLength;
		/// <summary>
		/// Interleaved RGB triplets, three bytes per color map entry, built by ReadColorMap or
		/// assigned by callers.
		/// </summary>
		private byte[] palette;
		private uint[] bitsPerComponent, extraSampleTypes;

		#endregion

		#region constructors

		/// <summary>
		/// The reader is kept and used for every seek, so the Read methods move its stream position
		/// and must not run while another consumer relies on it.
		/// </summary>
		internal SelectionHelper(StreamOptions reader, bool deferData)
		{
			this.reader = reader;
			this.deferData = deferData;
			this.entries = new Dictionary<DatabaseScope, AssemblyToken>();
			this.strips = new List<byte[]>();
			this.managerLength = new List<byte[]>();
		}

		#endregion

		#region properties

		internal Dictionary<DatabaseScope, AssemblyToken> Entries
		{
			get
			{
				return this.entries;
			}
		}

		internal List<byte[]> Strips
		{
			get
			{
				return this.strips;
			}
		}

		internal List<byte[]> Tiles
		{
			get
			{
				return this.managerLength;
			}
		}

		internal byte[] Palette
		{
			get
			{
				return this.palette;
			}
			set
			{
				this.palette = value;
			}
		}

		internal uint[] BitsPerSample
		{
			get
			{
				return this.bitsPerComponent;
			}
			set
			{
				this.bitsPerComponent = value;
			}
		}

		internal uint[] ExtraSamples
		{
			get
			{
				return this.extraSampleTypes;
			}
			set
			{
				this.extraSampleTypes = value;
			}
		}

		/// <summary>
		/// Returns -1 when the DatabaseScope.colorLength entry is missing; that -1 would then flow
		/// into the PDF Width and the row sizes used by SplitAlphaChannel and the predictor loops.
		/// </summary>
		internal int Width
		{
			get
			{
				int result = -1;
				if (this.entries.ContainsKey(DatabaseScope.colorLength))
				{
					result = (int)this.entries[DatabaseScope.colorLength].Value;
				}
				return result;
			}
		}

		internal int Height
		{
			get
			{
				int result = -1;
				if (this.entries.ContainsKey(DatabaseScope.filterDisposed))
				{
					result = (int)this.entries[DatabaseScope.filterDisposed].Value;
				}
				return result;
			}
		}

		internal int TileWidth
		{
			get
			{
				int result = -1;
				if (this.entries.ContainsKey(DatabaseScope.uriToken))
				{
					result = (int)this.entries[DatabaseScope.uriToken].Value;
				}
				return result;
			}
		}

		internal int TileHeight
		{
			get
			{
				int result = -1;
				if (this.entries.ContainsKey(DatabaseScope.currentVersion))
				{
					result = (int)this.entries[DatabaseScope.currentVersion].Value;
				}
				return result;
			}
		}
	
		#endregion

		#region internal methods

		/// <summary>
		/// Tiles take precedence: when both tile entries exist only tiles are read, otherwise
		/// strips are read if both strip entries exist, and with neither pair nothing is loaded.
		/// </summary>
		internal void ReadImageData()
		{
			if (this.entries.ContainsKey(DatabaseScope.colorHeader) && this.entries.ContainsKey(DatabaseScope.keywordsMap))
			{
				this.ReadTiles();
				return;
			}
			if (this.entries.ContainsKey(DatabaseScope.urlHandle) && this.entries.ContainsKey(DatabaseScope.childVersion))
			{
				this.ReadStrips();
			}
		}

		/// <summary>
		/// Reads the offset array and the byte count array, then loads each segment into
		/// managerLength in offset order.
		/// </summary>
		internal void ReadTiles()
		{
			if (this.entries.ContainsKey(DatabaseScope.colorHeader) && this.entries.ContainsKey(DatabaseScope.keywordsMap))
			{
				AssemblyToken tileOffsets = this.entries[DatabaseScope.colorHeader];
				uint[] segmentOffsets = new uint[tileOffsets.Count];
				// With a single segment the entry value is the offset itself, so no seek is
				// needed; with more, the value is the file position of the offset array.
				if (segmentOffsets.Length == 1)
				{
					segmentOffsets[0] = tileOffsets.Value;
				}
				else
				{
					long seekResult = this.reader.BaseStream.Seek(tileOffsets.Value, SeekOrigin.Begin);
					for (int i = 0; i < segmentOffsets.Length; i++)
					{
						// Array elements are 32-bit when FieldType equals
						// ActivityCollection.colorLength and 16-bit otherwise, so a 3-element
						// 16-bit array takes 6 bytes.
						if (tileOffsets.FieldType == ActivityCollection.colorLength)
						{
							segmentOffsets[i] = this.reader.ReadUInt32();
						}
						else
						{
							segmentOffsets[i] = this.reader.ReadUInt16();
						}
					}
				}

				AssemblyToken tileByteCounts = this.entries[DatabaseScope.keywordsMap];
				uint[] segmentSizes = new uint[tileByteCounts.Count];
				if (segmentSizes.Length == 1)
				{
					segmentSizes[0] = tileByteCounts.Value;
				}
				else
				{
					long seekResult = this.reader.BaseStream.Seek(tileByteCounts.Value, SeekOrigin.Begin);
					for (int j = 0; j < segmentSizes.Length; j++)
					{
						if (tileByteCounts.FieldType == ActivityCollection.colorLength)
						{
							segmentSizes[j] = this.reader.ReadUInt32();
						}
						else
						{
							segmentSizes[j] = this.reader.ReadUInt16();
						}
					}
				}

				// Differing counts cannot be paired, so no tiles are loaded at all.
				if (segmentSizes.Length != segmentOffsets.Length)
				{
					return;
				}
				for (int k = 0; k < segmentOffsets.Length; k++)
				{
					byte[] buffer = new byte[segmentSizes[k]];
					long seekResult = this.reader.BaseStream.Seek(segmentOffsets[k], SeekOrigin.Begin);
					// A short read stops loading, keeping the segments already added; later
					// segments are dropped.
					if (this.reader.BaseStream.Read(buffer, 0, buffer.Length) != buffer.Length)
					{
						return;
					}
					this.managerLength.Add(buffer);
				}
			}
		}

		/// <summary>
		/// Shared by ReadStrips and both deferred writers, which is why results go into fields
		/// rather than locals; the same single-value versus array rule applies as in ReadTiles.
		/// </summary>
		private void ReadStripOffsetsAndByteCounts()
		{
			if (this.entries.ContainsKey(DatabaseScope.urlHandle) && this.entries.ContainsKey(DatabaseScope.childVersion))
			{
				AssemblyToken offsetsEntry = this.entries[DatabaseScope.urlHandle];
				this.stripOffsets = new uint[offsetsEntry.Count];
				if (this.stripOffsets.Length == 1)
				{
					this.stripOffsets[0] = offsetsEntry.Value;
				}
				else
				{
					long seekResult = this.reader.BaseStream.Seek(offsetsEntry.Value, SeekOrigin.Begin);
					for (int i = 0; i < this.stripOffsets.Length; i++)
					{
						if (offsetsEntry.FieldType == ActivityCollection.colorLength)
						{
							this.stripOffsets[i] = this.reader.ReadUInt32();
						}
						else
						{
							this.stripOffsets[i] = this.reader.ReadUInt16();
						}
					}
				}

				AssemblyToken byteCountsEntry = this.entries[DatabaseScope.childVersion];
				this.stripByteCounts = new uint[byteCountsEntry.Count];
				if (this.stripByteCounts.Length == 1)
				{
					this.stripByteCounts[0] = byteCountsEntry.Value;
				}
				else
				{
					long seekResult = this.reader.BaseStream.Seek(byteCountsEntry.Value, SeekOrigin.Begin);
					for (int i = 0; i < this.stripByteCounts.Length; i++)
					{
						if (byteCountsEntry.FieldType == ActivityCollection.colorLength)
						{
							this.stripByteCounts[i] = this.reader.ReadUInt32();
						}
						else
						{
							this.stripByteCounts[i] = this.reader.ReadUInt16();
						}
					}
				}

				// Nulling only the offsets is enough because every caller checks stripOffsets for
				// null before touching stripByteCounts.
				if (this.stripByteCounts.Length != this.stripOffsets.Length)
				{
					this.stripOffsets = null;
				}
			}
		}

		/// <summary>
		/// Loads each strip whole into memory; used only on the non-deferred path, since the
		/// writers reread the strips from the source themselves.
		/// </summary>
		private void ReadStrips()
		{
			this.ReadStripOffsetsAndByteCounts();

			if (this.stripOffsets != null)
			{
				for (int i = 0; i < this.stripOffsets.Length; i++)
				{
					byte[] buffer = new byte[this.stripByteCounts[i]];
					long seekResult = this.reader.BaseStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);
					if (this.reader.BaseStream.Read(buffer, 0, buffer.Length) != buffer.Length)
					{
						return;
					}
					this.strips.Add(buffer);
				}
			}
		}

		/// <summary>
		/// The color map is stored as all red values, then all green, then all blue, each 16-bit;
		/// three passes scatter them into interleaved RGB triplets.
		/// </summary>
		internal void ReadColorMap()
		{
			if (this.entries.ContainsKey(DatabaseScope.activeContainer))
			{
				AssemblyToken colorMap = this.entries[DatabaseScope.activeContainer];
				this.palette = new byte[colorMap.Count];
				// Count covers all three channels, so a Count of 768 gives 256 entries and a
				// 768-byte palette.
				int count = (int)colorMap.Count / 3;
				long seekResult = this.reader.BaseStream.Seek(colorMap.Value, SeekOrigin.Begin);
				for (int i = 0; i < count; i++)
				{
					short val = this.reader.ReadInt16();
					// Scales a 16-bit sample to 8 bits with rounding; the ushort cast turns a
					// negative short back into its unsigned value, so 65535 maps to 255 and 32768
					// gives 127.502 plus 0.5, truncated to 128.
					this.palette[3 * i] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
				for (int i = 0; i < count; i++)
				{
					short val = this.reader.ReadInt16();
					this.palette[3 * i + 1] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
				for (int i = 0; i < count; i++)
				{
					short val = this.reader.ReadInt16();
					this.palette[3 * i + 2] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
			}
		}

		/// <summary>
		/// A single value sits in the entry itself; otherwise the values are read from the array at
		/// the entry's position, so bitsPerComponent.Length is the sample count per pixel.
		/// </summary>
		internal void ReadBitsPerSample()
		{
			if (this.entries.ContainsKey(DatabaseScope.childData))
			{
				AssemblyToken bitsPerSample = this.entries[DatabaseScope.childData];
				if (bitsPerSample.Count == 1)
				{
					this.bitsPerComponent = new uint[1];
					this.bitsPerComponent[0] = bitsPerSample.Value;
					return;
				}
				long seekResult = this.reader.BaseStream.Seek(bitsPerSample.Value, SeekOrigin.Begin);
				this.bitsPerComponent = new uint[bitsPerSample.Count];
				for (int i = 0; i < bitsPerSample.Count; i++)
				{
					// Here the 16-bit case is FieldType ActivityCollection.keywordsList and every
					// other type is read as 32-bit.
					if (bitsPerSample.FieldType == ActivityCollection.keywordsList)
					{
						this.bitsPerComponent[i] = this.reader.ReadUInt16();
					}
					else
					{
						this.bitsPerComponent[i] = this.reader.ReadUInt32();
					}
				}
			}
		}

		/// <summary>
		/// Same layout rules as ReadBitsPerSample; a non-null extraSampleTypes is what switches on
		/// alpha splitting and the SMask later.
		/// </summary>
		internal void ReadExtraSamples()
		{
			if (this.entries.ContainsKey(DatabaseScope.reasonInstance))
			{
				AssemblyToken extraSamples = this.entries[DatabaseScope.reasonInstance];
				if (extraSamples.Count == 1)
				{
					this.extraSampleTypes = new uint[1];
					this.extraSampleTypes[0] = extraSamples.Value;
					return;
				}
				long seekResult = this.reader.BaseStream.Seek(extraSamples.Value, SeekOrigin.Begin);
				this.extraSampleTypes = new uint[extraSamples.Count];
				for (int i = 0; i < extraSamples.Count; i++)
				{
					if (extraSamples.FieldType == ActivityCollection.keywordsList)
					{
						this.extraSampleTypes[i] = this.reader.ReadUInt16();
					}
					else
					{
						this.extraSampleTypes[i] = this.reader.ReadUInt32();
					}
				}
			}
		}

		/// <summary>
		/// The Read methods must run first, since BuildImageStream takes bit depth, extra samples,
		/// palette and, when not deferred, the loaded strips from the fields they fill.
		/// </summary>
		internal PdfCosStream CreateImageStream(bool disposeSource)
		{
			AssemblyToken photometricInterpretation = null;
			this.photometric = ClientHelper.propStoreID;
			if (!this.entries.ContainsKey(DatabaseScope.propStoreInitialized))
			{
				throw new Imaging.Tiff.TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
			}

			photometricInterpretation = this.entries[DatabaseScope.propStoreInitialized];
			// The numeric entry value is cast straight to ClientHelper, so a value with no
			// matching case below leaves the stream without a ColorSpace.
			this.photometric = (ClientHelper)(int)photometricInterpretation.Value;

			this.compressionScheme = NodeSet.propStoreID;
			if (this.entries.ContainsKey(DatabaseScope.windowEnabled))
			{
				AssemblyToken compression = this.entries[DatabaseScope.windowEnabled];
				this.compressionScheme = (NodeSet)(int)compression.Value;
			}

			// Defaults to 1 so the predictor is treated as absent unless the
			// DatabaseScope.nameList entry says otherwise.
			this.filterDisposed = 1;
			if (this.entries.ContainsKey(DatabaseScope.nameList))
			{
				AssemblyToken predictor = this.entries[DatabaseScope.nameList];
				this.filterDisposed = (int)predictor.Value;
			}

			// The three scheme values are also kept in fields because the deferred callbacks read
			// them later, not the arguments passed here.
			PdfCosStream returnValue = this.BuildImageStream(this.compressionScheme, this.filterDisposed, this.photometric, disposeSource);

			switch (this.photometric)
			{
				case ClientHelper.propStoreID:
				case ClientHelper.keywordsList:
					returnValue[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;

				case ClientHelper.colorLength:
					returnValue[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
					break;

				// With a palette the image becomes Indexed over DeviceRGB with the palette as a
				// Flate stream; without one it falls back to DeviceGray.
				case ClientHelper.filterDisposed:
					if (this.palette != null)
					{
						PdfCosStream paletteStream = new PdfCosStream();
						paletteStream[PdfNames.Filter] = PdfNames.FlateDecode;
						paletteStream.InternalStream = LineType.FlateEncode(new MemoryStream(this.palette));

						PdfCosArray paletteArray = new PdfCosArray();
						paletteArray.Add(PdfNames.Indexed);
						paletteArray.Add(PdfNames.DeviceRGB);
						// The highest valid index is the entry count minus one, so a 768-byte
						// palette gives 255.
						paletteArray.Add(new PdfCosNumber(((this.palette.Length / 3) - 1)));
						paletteArray.Add(paletteStream);
						returnValue[PdfNames.ColorSpace] = paletteArray;
					}
					else
					{
						returnValue[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					}
					break;

				case ClientHelper.windowEnabled:
					returnValue[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Sets the image dictionary entries and, depending on compression, either re-encodes the
		/// in-memory strips now or leaves data for the deferred callbacks; it also decides whether
		/// an SMask stream is attached.
		/// </summary>
		private PdfCosStream BuildImageStream(NodeSet compression, int predictor, ClientHelper photometric, bool disposeSource)
		{
			PdfCosStream imageStream = null;
			if (!this.deferData)
			{
				imageStream = new PdfCosStream();
			}
			else
			{
				// With extra samples the source-disposal flag goes to the mask stream created
				// below and this stream gets false.
				ToolbarList imageWriteStream = new ToolbarList(this.reader.BaseStream, this.extraSampleTypes == null ? disposeSource : false);
				// WriteImageData is subscribed here and runs when the stream is written, reading
				// strips from the source stream instead of from this.strips.
				imageWriteStream.managerLength += this.WriteImageData;
				imageStream = imageWriteStream;
			}

			imageStream[PdfNames.Subtype] = PdfNames.Image;
			imageStream[PdfNames.Width] = new PdfCosNumber(this.Width);
			imageStream[PdfNames.Height] = new PdfCosNumber(this.Height);

			// Only the first sample's depth is used for the whole image.
			if (this.bitsPerComponent != null)
			{
				imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(this.bitsPerComponent[0]);
			}
			else
			{
				// Without bit depths only the NodeSet.colorLength and NodeSet.filterDisposed
				// schemes fall back to 1 bit; every other scheme throws.
				if (compression == NodeSet.colorLength || compression == NodeSet.filterDisposed)
				{
					imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
				}
				else
				{
					throw new Imaging.Tiff.TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
				}
			}

			PdfBlockStream maskStream = null;
			if (this.extraSampleTypes != null)
			{
				maskStream = new PdfBlockStream();
			}

			// Collects the decoded pixels of all strips so they can be compressed once as a single
			// Flate stream.
			PdfBlockStream dataStream = new PdfBlockStream();
			switch (compression)
			{
				// Strips are used as they are: concatenated, or stripped of alpha by
				// SplitAlphaChannel, then Flate-encoded together.
				case NodeSet.propStoreID:
					if (!this.deferData)
					{
						if (this.extraSampleTypes != null)
						{
							for (int i = 0; i < this.strips.Count; i++)
							{
								this.SplitAlphaChannel(new MemoryStream(this.strips[i]), photometric, maskStream).WriteTo(dataStream);
							}
						}
						else
						{
							for (int i = 0; i < this.strips.Count; i++)
							{
								dataStream.Write(this.strips[i], 0, this.strips[i].Length);
							}
						}

						dataStream.Position = 0;
						imageStream.InternalStream = LineType.FlateEncode(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				// Each strip is Flate-decoded on its own and the results are joined before being
				// re-encoded, because separate compressed strips cannot simply be concatenated.
				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					if (!this.deferData)
					{
						for (int i = 0; i < this.strips.Count; i++)
						{
							PdfBlockStream writeStream = LineType.FlateDecode(new MemoryStream(this.strips[i]));
							if (this.extraSampleTypes != null)
							{
								writeStream = this.SplitAlphaChannel(writeStream, photometric, maskStream);
							}
							writeStream.WriteTo(dataStream);
						}

						dataStream.Position = 0;
						imageStream.InternalStream = LineType.FlateEncode(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				// Each strip is decoded by ActionStack, the predictor is undone when it is 2, and
				// the alpha split happens after that because the differences span all samples of a
				// pixel.
				case NodeSet.childData:
					if (!this.deferData)
					{
						PdfCosDictionary decodeParms = new PdfCosDictionary();
						decodeParms[PdfNames.Colors] = new PdfCosNumber(this.bitsPerComponent.Length);
						decodeParms[PdfNames.BitsPerComponent] = new PdfCosNumber(this.bitsPerComponent[0]);
						decodeParms[PdfNames.Columns] = imageStream[PdfNames.Width];
						// Colors comes from the number of bits-per-sample values, so an RGBA image
						// with four values gives 4 and DecodePredictor adds each byte to the one
						// four bytes earlier.
						decodeParms[PdfNames.Predictor] = new PdfCosNumber(2);

						ActionStack action = new ActionStack(null);
						for (int i = 0; i < this.strips.Count; i++)
						{
							// Reinitialised per strip so decoder state from one strip does not
							// carry into the next.
							action.Initialize(null, false);

							PdfBlockStream readStream = action.Decode(new MemoryStream(this.strips[i]));
							if (predictor == 2)
							{
								PdfBlockStream predictorStream = new PdfBlockStream();

								LineType.DecodePredictor(readStream, decodeParms, predictorStream);
								readStream = predictorStream;
							}

							if (this.extraSampleTypes != null)
							{
								readStream = this.SplitAlphaChannel(readStream, photometric, maskStream);
							}

							readStream.WriteTo(dataStream);
						}
						dataStream.Position = 0;
						imageStream.InternalStream = LineType.FlateEncode(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				case NodeSet.keywordsList:
				case NodeSet.colorLength:
				case NodeSet.filterDisposed:
					PdfCosDictionary decodeParmsCcitt = new PdfCosDictionary();
					decodeParmsCcitt[PdfNames.Columns] = new PdfCosNumber(this.Width);

					// K is 0 for NodeSet.colorLength, 1 for NodeSet.keywordsList and -1 for
					// NodeSet.filterDisposed; these parameters are used to decode the source
					// strips.
					int k = 0;
					switch (compression)
					{
						case NodeSet.colorLength: k = 0;
							break;

						case NodeSet.keywordsList: k = 1;
							break;

						default: k = -1;
							break;
					}
					decodeParmsCcitt[PdfNames.K] = new PdfCosNumber(k);

					// Photometric ClientHelper.propStoreID marks 1-bit data whose black is the 1
					// bit.
					if (photometric == ClientHelper.propStoreID)
					{
						decodeParmsCcitt[PdfNames.BlackIs1] = new PdfCosBoolean(true);
					}

					if (!this.deferData)
					{
						// NodeSet.filterDisposed strips go through ViewDesigner, which takes rows
						// per strip and fill order (1 when missing); the other two use PluginList
						// strip by strip.
						if (compression == NodeSet.filterDisposed)
						{
							int rowsPerStrip = 0, fillOrder = 1;
							if (this.entries.ContainsKey(DatabaseScope.addressCache))
							{
								rowsPerStrip = (int)this.entries[DatabaseScope.addressCache].Value;
							}
							if (this.entries.ContainsKey(DatabaseScope.nextValues))
							{
								fillOrder = (int)this.entries[DatabaseScope.nextValues].Value;
							}

							ViewDesigner specialDecoder = new ViewDesigner(compression, this.Width, this.Height, rowsPerStrip, this.strips, fillOrder);
							dataStream = specialDecoder.Decode();
						}
						else
						{
							if (this.entries.ContainsKey(DatabaseScope.addressCache))
							{
								decodeParmsCcitt[PdfNames.Rows] = new PdfCosNumber(this.entries[DatabaseScope.addressCache].Value);
							}

							PluginList decoder = new PluginList(decodeParmsCcitt);
							for (int i = 0; i < this.strips.Count; i++)
							{
								PdfBlockStream decodedStream = new PdfBlockStream();
								decoder.Decode(new MemoryStream(this.strips[i]), decodedStream);
								decodedStream.WriteTo(dataStream);
								decoder.EndImage();
							}

							// Rows applied only while decoding the source strips; clearing it
							// keeps it out of the parameters stored with the re-encoded image.
							decodeParmsCcitt[PdfNames.Rows] = null;
						}

						dataStream.Position = 0;
						CcittEncoder encoder = new CcittEncoder(this.Width, this.Height, dataStream);
						imageStream.InternalStream = encoder.Encode();
					}

					imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

					// The parameters written to the PDF are overwritten to K -1 and BlackIs1
					// false, replacing the values used for decoding the source strips.
					decodeParmsCcitt[PdfNames.K] = new PdfCosNumber(-1);
					decodeParmsCcitt[PdfNames.BlackIs1] = new PdfCosBoolean(false);
					imageStream[PdfNames.DecodeParms] = decodeParmsCcitt;
					break;

				// These two schemes get no data and no Filter here.
				case NodeSet.windowEnabled:
					break;

				case NodeSet.propStoreInitialized:
					break;
			}

			// On the immediate path SplitAlphaChannel empties the mask when every alpha was 255,
			// so an opaque image gets no SMask; on the deferred path the mask content is unknown,
			// so extra samples alone decide.
			if ((maskStream != null && maskStream.Length > 0) || (this.deferData && this.extraSampleTypes != null))
			{
				PdfCosStream smaskStream = null;
				if (this.deferData)
				{
					// The mask callback reads the same source stream and carries the disposal flag
					// that the image stream gave up.
					ToolbarList maskWriteStream = new ToolbarList(this.reader.BaseStream, disposeSource);
					maskWriteStream.managerLength += this.WriteMaskData;
					smaskStream = maskWriteStream;
				}
				else
				{
					smaskStream = new PdfCosStream();
				}

				smaskStream[PdfNames.Width] = new PdfCosNumber(this.Width);
				smaskStream[PdfNames.Height] = new PdfCosNumber(this.Height);
				smaskStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
				smaskStream[PdfNames.Subtype] = PdfNames.Image;
				smaskStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
				smaskStream[PdfNames.Filter] = PdfNames.FlateDecode;

				if (!this.deferData)
				{
					smaskStream.InternalStream = LineType.FlateEncode(maskStream);
				}

				imageStream[PdfNames.SMask] = smaskStream;
			}

			return imageStream;
		}

		/// <summary>
		/// Rows are sized only for ClientHelper.colorLength photometric; each row of
		/// bitsPerComponent.Length samples per pixel yields three color bytes, and alpha is taken
		/// at byte 4*i+3, which matches four samples per pixel.
		/// </summary>
		private PdfBlockStream SplitAlphaChannel(Stream pixelStream, ClientHelper colorLength, Stream maskStream)
		{
			PdfBlockStream stream = new PdfBlockStream();

			int pixelSizeInBytes = 0;
			int colorSizeInBytes = 0;
			int pixelsPerRow = this.Width;
			bool useSMask = false;

			// With width 100 and four samples a row is 400 bytes and its color part 300 bytes.
			if (colorLength == ClientHelper.colorLength)
			{
				pixelSizeInBytes = this.bitsPerComponent.Length * pixelsPerRow;
				colorSizeInBytes = 3 * pixelsPerRow;
			}

			byte[] buffer = new byte[pixelSizeInBytes];
			byte[] colorBuffer = new byte[colorSizeInBytes];

			// Reads one row per pass; every pass writes a full color row, even when the last read
			// is short.
			while (pixelStream.Read(buffer, 0, buffer.Length) > 0)
			{
				for (int i = 0; i < pixelsPerRow; i++)
				{
					// Copies the first three bytes of each pixel, dropping the fourth sample.
					Array.Copy(buffer, i * this.bitsPerComponent.Length, colorBuffer, 3 * i, 3);
				}

				if (maskStream != null)
				{
					for (int i = 0; i < pixelsPerRow; i++)
					{
						maskStream.WriteByte(buffer[4 * i + 3]);
						if (buffer[4 * i + 3] != 255)
						{
							useSMask = true;
						}
					}
				}

				stream.Write(colorBuffer, 0, colorBuffer.Length);
			}

			// useSMask is local to this call, so it reflects only the rows of the strip passed in.
			if (!useSMask)
			{
				maskStream.SetLength(0);
			}

			return stream;
		}

		/// <summary>
		/// Deferred write callback: the outputStream argument is seeked to strip offsets and read,
		/// and encoded chunks go to colorMode.OutputStream through its security handler.
		/// </summary>
		private void WriteImageData(Stream outputStream, ControlResolver colorMode, long height)
		{
			ReadStripOffsetsAndByteCounts();

			if (this.stripOffsets == null)
			{
				return;
			}

			// 1 MB chunk buffers; maskEncoder writes into the fixed 5 MB maskBuffer, and each
			// chunk's output runs from 0 to maskStream.Position, which is why Position is reset
			// before every Push.
			byte[] buffer = new byte[1048576];
			byte[] pixelBuffer = new byte[1048576];
			byte[] maskBuffer = new byte[5242880];
			MemoryStream maskStream = new MemoryStream(maskBuffer);
			// Despite its name this encoder carries the color data here;
			// StreamCollection.propStoreID is the same mode the mask callback uses.
			ToolboxQueue maskEncoder = new ToolboxQueue(maskStream, StreamCollection.propStoreID, ReferenceProvider.childAddress);

			int count = 0;
			int bytesRead = 0;

			switch (this.compressionScheme)
			{
				case NodeSet.propStoreID:
					// The security handler needs BeginEncryptedStream before any part and
					// EndEncryptedStream after the last one, so every branch keeps this order.
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);

					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							if (this.extraSampleTypes != null)
							{
								count = 0;
								// Keeps the first three of each four bytes, so 400 bytes of RGBA
								// become 300 bytes of RGB.
								for (int i = 0; i < bytesRead; i += 4)
								{
									pixelBuffer[count++] = buffer[i];
									pixelBuffer[count++] = buffer[i + 1];
									pixelBuffer[count++] = buffer[i + 2];
								}

								maskStream.Position = 0;
								// The encoder may hold data back between pushes; whatever it
								// produced for this chunk is written at once.
								int encodedByteCount = maskEncoder.Push(pixelBuffer, 0, count);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}
							else
							{
								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(buffer, 0, bytesRead);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					// Finish flushes what the encoder still holds, and Reset leaves it ready for
					// the next use.
					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;

				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					byte[] bufferTemp = null;
					long bufferLength = 0;
					PdfMemoryStream nativeStream = new PdfMemoryStream(8388608);
					// A second ToolboxQueue in StreamCollection.keywordsList mode whose output
					// collects in nativeStream; that output, not the raw strip bytes, is what gets
					// stripped of alpha and pushed to maskEncoder.
					ToolboxQueue nativeEncoder = new ToolboxQueue(nativeStream, StreamCollection.keywordsList, ReferenceProvider.childAddress);
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);

					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							nativeStream.Position = 0;
							int encodedByteCount = nativeEncoder.Push(buffer, 0, bytesRead);
							bufferTemp = nativeStream.Buffer;
							bufferLength = nativeStream.Position;

							if (this.extraSampleTypes != null)
							{
								count = 0;
								// Grows the pixel buffer when one chunk's output exceeds it.
								if (pixelBuffer.Length < bufferLength)
								{
									pixelBuffer = new byte[bufferLength];
								}
								// The output length need not be a multiple of four, so the i+1 and
								// i+2 checks stop reads past its end.
								for (int i = 0; i < bufferLength; i += 4)
								{
									pixelBuffer[count++] = bufferTemp[i];
									if (i + 1 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 1];
									}
									if (i + 2 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 2];
									}
								}

								maskStream.Position = 0;
								encodedByteCount = maskEncoder.Push(pixelBuffer, 0, count);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}
							else
							{
								maskStream.Position = 0;
								encodedByteCount = maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}

						// Each strip is a separate stream for nativeEncoder, so it is finished and
						// reset per strip and the flushed tail is processed like any other chunk.
						nativeStream.Position = 0;
						nativeEncoder.Finish();
						nativeEncoder.Reset();
						bufferTemp = nativeStream.Buffer;
						bufferLength = nativeStream.Position;

						if (bufferLength > 0)
						{
							if (this.extraSampleTypes != null)
							{
								count = 0;
								for (int i = 0; i < bufferLength; i += 4)
								{
									pixelBuffer[count++] = bufferTemp[i];
									if (i + 1 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 1];
									}
									if (i + 2 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 2];
									}
								}

								maskStream.Position = 0;
								maskEncoder.Push(pixelBuffer, 0, count);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}
							else
							{
								maskStream.Position = 0;
								maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;

				// Per strip: decode with ActionStack, undo the predictor if it is 2, drop alpha if
				// present, then encode and write.
				case NodeSet.childData:
					MemoryStream memStream = new MemoryStream(buffer);
					PdfMemoryStream pdfMemStream = new PdfMemoryStream(8388608);
					ActionStack method = new ActionStack(null, true);
					int[] previousPixel = new int[5];
					int pixelCount = 0, sampleIndex = 0;
					int colorComponentCount = 1;
					// One component by default, 3 for ClientHelper.colorLength, 4 for
					// ClientHelper.windowEnabled, plus one for extra samples, so the five-slot
					// previousPixel array covers CMYK with alpha.
					switch (this.photometric)
					{
						case ClientHelper.colorLength:
							colorComponentCount = 3;
							break;
						case ClientHelper.windowEnabled:
							colorComponentCount = 4;
							break;
					}
					if (this.extraSampleTypes != null)
					{
						colorComponentCount += 1;
					}
					int width = this.Width;
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);
					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						// Predictor state restarts at each strip as well as at each row.
						Array.Clear(previousPixel, 0, previousPixel.Length);
						pixelCount = 0; sampleIndex = 0;
						method.Initialize(null, true);
						method.Reset();

						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							memStream.Position = 0;
							pdfMemStream.Position = 0;
							method.BeginNextPiece();
							method.Decode(memStream, pdfMemStream);
							bufferTemp = pdfMemStream.Buffer;
							bufferLength = pdfMemStream.Position;

							// Each byte adds the previous decoded sample of the same component,
							// modulo 256; with three components, 10 20 30 5 5 5 becomes 10 20 30
							// 15 25 35.
							if (this.filterDisposed == 2)
							{
								for (int i = 0; i < bufferLength; i++)
								{
									sampleIndex = i % colorComponentCount;
									bufferTemp[i] = (byte)((bufferTemp[i] + previousPixel[sampleIndex]) % 256);
									previousPixel[sampleIndex] = bufferTemp[i];
									pixelCount++;

									pixelCount %= width * colorComponentCount;
									if (pixelCount == 0)
									{
										Array.Clear(previousPixel, 0, previousPixel.Length);
										pixelCount = 0;
										sampleIndex = 0;
									}
								}
							}

							// Alpha is dropped only after the predictor is undone, since the
							// differences include the alpha samples.
							if (this.extraSampleTypes != null)
							{
								count = 0;
								for (int i = 0; i < bufferLength; i += 4)
								{
									pixelBuffer[count++] = bufferTemp[i];
									if (i + 1 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 1];
									}
									if (i + 2 < bufferLength)
									{
										pixelBuffer[count++] = bufferTemp[i + 2];
									}
								}

								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(pixelBuffer, 0, count);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}
							else
							{
								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;
				case NodeSet.keywordsList:
				case NodeSet.colorLength:
				case NodeSet.filterDisposed:
				case NodeSet.windowEnabled:
				case NodeSet.propStoreInitialized:
				default:
					break;
			}
		}

		/// <summary>
		/// Deferred callback for the SMask: extracts the fourth byte of every four-byte group and
		/// encodes it as an 8-bit gray stream, following the same three compression paths as
		/// WriteImageData.
		/// </summary>
		private void WriteMaskData(Stream outputStream, ControlResolver colorMode, long height)
		{
			// Reuses offsets when WriteImageData already read them, avoiding a second pass over
			// the reader.
			if (this.stripOffsets == null)
			{
				this.ReadStripOffsetsAndByteCounts();
			}

			if (this.stripOffsets == null)
			{
				return;
			}

			byte[] buffer = new byte[65536];
			byte[] maskBuffer = new byte[65536];
			int count = 0;
			// Fixed 90000-byte output area; each Push's output is read back from 0 to
			// maskStream.Position.
			byte[] maskStreamBuffer = new byte[90000];
			MemoryStream maskStream = new MemoryStream(maskStreamBuffer);
			ToolboxQueue maskEncoder = new ToolboxQueue(maskStream, StreamCollection.propStoreID, ReferenceProvider.childAddress);

			int bytesRead = 0;

			switch (this.compressionScheme)
			{
				case NodeSet.propStoreID:
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);

					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							count = 0;
							// A 65536-byte chunk yields 16384 alpha bytes.
							for (int i = 0; i < bytesRead; i += 4)
							{
								maskBuffer[count++] = buffer[i + 3];
							}

							maskStream.Position = 0;
							int encodedByteCount = maskEncoder.Push(maskBuffer, 0, count);

							colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;

				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					byte[] bufferTemp = null;
					long bufferLength = 0;
					PdfMemoryStream nativeStream = new PdfMemoryStream(8388608);
					ToolboxQueue nativeEncoder = new ToolboxQueue(nativeStream, StreamCollection.keywordsList, ReferenceProvider.childAddress);
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);

					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							nativeStream.Position = 0;
							int encodedByteCount = nativeEncoder.Push(buffer, 0, bytesRead);
							bufferTemp = nativeStream.Buffer;
							bufferLength = nativeStream.Position;

							count = 0;
							// Grows the mask buffer to a quarter of the output when needed; the
							// i+3 check skips an incomplete final group.
							if (maskBuffer.Length < bufferLength / 4)
							{
								maskBuffer = new byte[bufferLength / 4];
							}
							for (int i = 0; i < bufferLength; i += 4)
							{
								if (i + 3 < bufferLength)
								{
									maskBuffer[count++] = bufferTemp[i + 3];
								}
							}

							maskStream.Position = 0;
							encodedByteCount = maskEncoder.Push(maskBuffer, 0, count);

							colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}

						// Flushes nativeEncoder at the end of each strip and extracts alpha from
						// the remaining output.
						nativeStream.Position = 0;
						nativeEncoder.Finish();
						nativeEncoder.Reset();

						bufferTemp = nativeStream.Buffer;
						bufferLength = nativeStream.Position;

						if (bufferLength > 0)
						{
							count = 0;
							for (int i = 0; i < bufferLength; i += 4)
							{
								if (i + 3 < bufferLength)
								{
									maskBuffer[count++] = bufferTemp[i + 3];
								}
							}

							maskStream.Position = 0;
							maskEncoder.Push(maskBuffer, 0, count);

							colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;

				case NodeSet.childData:
					MemoryStream memStream = new MemoryStream(buffer);
					PdfMemoryStream pdfMemStream = new PdfMemoryStream(8388608);
					ActionStack method = new ActionStack(null, true);
					// Components are 3, or 4 with extra samples; photometric is not consulted
					// here, unlike WriteImageData.
					int[] previousPixel = new int[4];
					int pixelCount = 0, sampleIndex = 0;
					int colorComponentCount = 3;
					if (this.extraSampleTypes != null)
					{
						colorComponentCount = 4;
					}

					int width = this.Width;
					colorMode.SecurityHandler.BeginEncryptedStream((int)height, 0);
					for (int j = 0; j < this.stripOffsets.Length; j++)
					{
						previousPixel[0] = previousPixel[1] = previousPixel[2] = previousPixel[3] = 0;
						pixelCount = 0; sampleIndex = 0;
						method.Initialize(null, true);
						method.Reset();

						long seekResult = outputStream.Seek(this.stripOffsets[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.stripByteCounts[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							memStream.Position = 0;
							pdfMemStream.Position = 0;
							method.Decode(memStream, pdfMemStream);
							bufferTemp = pdfMemStream.Buffer;
							bufferLength = pdfMemStream.Position;

							// Undoes the horizontal differencing the same way as WriteImageData,
							// so alpha bytes are recovered before extraction.
							if (this.filterDisposed == 2)
							{
								for (int i = 0; i < bufferLength; i++)
								{
									sampleIndex = i % colorComponentCount;
									bufferTemp[i] = (byte)((bufferTemp[i] + previousPixel[sampleIndex]) % 256);
									previousPixel[sampleIndex] = bufferTemp[i];
									pixelCount++;

									pixelCount %= width * colorComponentCount;
									if (pixelCount == 0)
									{
										previousPixel[0] = previousPixel[1] = previousPixel[2] = previousPixel[3] = 0;
										pixelCount = 0;
										sampleIndex = 0;
									}
								}
							}

							// Alpha is the fourth byte of each group after predictor
							// reconstruction; a trailing group shorter than four bytes is skipped.
							count = 0;
							for (int i = 0; i < bufferLength; i += 4)
							{
								if (i + 3 < bufferLength)
								{
									maskBuffer[count++] = bufferTemp[i + 3];
								}
							}

							maskStream.Position = 0;
							int encodedByteCount = maskEncoder.Push(maskBuffer, 0, count);

							colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.SecurityHandler.WriteEncryptedStreamPart(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.OutputStream);
					colorMode.SecurityHandler.EndEncryptedStream(colorMode.OutputStream);
					break;
				case NodeSet.keywordsList:
				case NodeSet.colorLength:
				case NodeSet.filterDisposed:
				case NodeSet.windowEnabled:
				case NodeSet.propStoreInitialized:
				default:
					break;
			}
		}

		#endregion
	}
	#endregion
}
