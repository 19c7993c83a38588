using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	#region SelectionHelper
	internal class SelectionHelper
	{
		#region fields

		private bool propStoreID;
		private NodeSet keywordsList;
		private ClientHelper colorLength;
		private int filterDisposed;
		private StreamOptions childData;
		private Dictionary<DatabaseScope, AssemblyToken> windowEnabled = null;
		private uint[] propStoreInitialized, dataAvailable;
		private List<byte[]> childAddress, managerLength;
		private byte[] nextValues;
		private uint[] nextVersion, containerCollection;

		#endregion

		#region constructors

		internal SelectionHelper(StreamOptions propStoreID, bool keywordsList)
		{
			this.childData = propStoreID;
			this.propStoreID = keywordsList;
			this.windowEnabled = new Dictionary<DatabaseScope, AssemblyToken>();
			this.childAddress = new List<byte[]>();
			this.managerLength = new List<byte[]>();
		}

		#endregion

		#region properties

		internal Dictionary<DatabaseScope, AssemblyToken> GenerateLine
		{
			get
			{
				return this.windowEnabled;
			}
		}

		internal List<byte[]> ReplaceRegistry
		{
			get
			{
				return this.childAddress;
			}
		}

		internal List<byte[]> NavigateImage
		{
			get
			{
				return this.managerLength;
			}
		}

		internal byte[] UpdateDirectory
		{
			get
			{
				return this.nextValues;
			}
			set
			{
				this.nextValues = value;
			}
		}

		internal uint[] SortServer
		{
			get
			{
				return this.nextVersion;
			}
			set
			{
				this.nextVersion = value;
			}
		}

		internal uint[] RebuildGroup
		{
			get
			{
				return this.containerCollection;
			}
			set
			{
				this.containerCollection = value;
			}
		}

		internal int EnablePartition
		{
			get
			{
				int result = -1;
				if (this.windowEnabled.ContainsKey(DatabaseScope.colorLength))
				{
					result = (int)this.windowEnabled[DatabaseScope.colorLength].ReduceGroup;
				}
				return result;
			}
		}

		internal int LoadEmulator
		{
			get
			{
				int result = -1;
				if (this.windowEnabled.ContainsKey(DatabaseScope.filterDisposed))
				{
					result = (int)this.windowEnabled[DatabaseScope.filterDisposed].ReduceGroup;
				}
				return result;
			}
		}

		internal int HideStore
		{
			get
			{
				int result = -1;
				if (this.windowEnabled.ContainsKey(DatabaseScope.uriToken))
				{
					result = (int)this.windowEnabled[DatabaseScope.uriToken].ReduceGroup;
				}
				return result;
			}
		}

		internal int CheckPartition
		{
			get
			{
				int result = -1;
				if (this.windowEnabled.ContainsKey(DatabaseScope.currentVersion))
				{
					result = (int)this.windowEnabled[DatabaseScope.currentVersion].ReduceGroup;
				}
				return result;
			}
		}
	
		#endregion

		#region internal methods

		internal void ClearIcon()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.colorHeader) && this.windowEnabled.ContainsKey(DatabaseScope.keywordsMap))
			{
				this.RegisterTreeNode();
				return;
			}
			if (this.windowEnabled.ContainsKey(DatabaseScope.urlHandle) && this.windowEnabled.ContainsKey(DatabaseScope.childVersion))
			{
				this.ClearDirectory();
			}
		}

		internal void RegisterTreeNode()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.colorHeader) && this.windowEnabled.ContainsKey(DatabaseScope.keywordsMap))
			{
				AssemblyToken stripOffsets = this.windowEnabled[DatabaseScope.colorHeader];
				uint[] segmentOffsets = new uint[stripOffsets.OrderQueue];
				if (segmentOffsets.Length == 1)
				{
					segmentOffsets[0] = stripOffsets.ReduceGroup;
				}
				else
				{
					long seekResult = this.childData.OrderQueue.Seek(stripOffsets.ReduceGroup, SeekOrigin.Begin);
					for (int i = 0; i < segmentOffsets.Length; i++)
					{
						if (stripOffsets.LoadWindow == ActivityCollection.colorLength)
						{
							segmentOffsets[i] = this.childData.LoadWindow();
						}
						else
						{
							segmentOffsets[i] = this.childData.BatchBuildAction();
						}
					}
				}

				AssemblyToken stripByteCounts = this.windowEnabled[DatabaseScope.keywordsMap];
				uint[] segmentSizes = new uint[stripByteCounts.OrderQueue];
				if (segmentSizes.Length == 1)
				{
					segmentSizes[0] = stripByteCounts.ReduceGroup;
				}
				else
				{
					long seekResult = this.childData.OrderQueue.Seek(stripByteCounts.ReduceGroup, SeekOrigin.Begin);
					for (int j = 0; j < segmentSizes.Length; j++)
					{
						if (stripByteCounts.LoadWindow == ActivityCollection.colorLength)
						{
							segmentSizes[j] = this.childData.LoadWindow();
						}
						else
						{
							segmentSizes[j] = this.childData.BatchBuildAction();
						}
					}
				}

				if (segmentSizes.Length != segmentOffsets.Length)
				{
					return;
				}
				for (int k = 0; k < segmentOffsets.Length; k++)
				{
					byte[] buffer = new byte[segmentSizes[k]];
					long seekResult = this.childData.OrderQueue.Seek(segmentOffsets[k], SeekOrigin.Begin);
					if (this.childData.OrderQueue.Read(buffer, 0, buffer.Length) != buffer.Length)
					{
						return;
					}
					this.managerLength.Add(buffer);
				}
			}
		}

		private void PrintActivity()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.urlHandle) && this.windowEnabled.ContainsKey(DatabaseScope.childVersion))
			{
				AssemblyToken stripOffsets = this.windowEnabled[DatabaseScope.urlHandle];
				this.propStoreInitialized = new uint[stripOffsets.OrderQueue];
				if (this.propStoreInitialized.Length == 1)
				{
					this.propStoreInitialized[0] = stripOffsets.ReduceGroup;
				}
				else
				{
					long seekResult = this.childData.OrderQueue.Seek(stripOffsets.ReduceGroup, SeekOrigin.Begin);
					for (int i = 0; i < this.propStoreInitialized.Length; i++)
					{
						if (stripOffsets.LoadWindow == ActivityCollection.colorLength)
						{
							this.propStoreInitialized[i] = this.childData.LoadWindow();
						}
						else
						{
							this.propStoreInitialized[i] = this.childData.BatchBuildAction();
						}
					}
				}

				AssemblyToken stripByteCounts = this.windowEnabled[DatabaseScope.childVersion];
				this.dataAvailable = new uint[stripByteCounts.OrderQueue];
				if (this.dataAvailable.Length == 1)
				{
					this.dataAvailable[0] = stripByteCounts.ReduceGroup;
				}
				else
				{
					long seekResult = this.childData.OrderQueue.Seek(stripByteCounts.ReduceGroup, SeekOrigin.Begin);
					for (int i = 0; i < this.dataAvailable.Length; i++)
					{
						if (stripByteCounts.LoadWindow == ActivityCollection.colorLength)
						{
							this.dataAvailable[i] = this.childData.LoadWindow();
						}
						else
						{
							this.dataAvailable[i] = this.childData.BatchBuildAction();
						}
					}
				}

				if (this.dataAvailable.Length != this.propStoreInitialized.Length)
				{
					this.propStoreInitialized = null;
				}
			}
		}

		private void ClearDirectory()
		{
			this.PrintActivity();

			if (this.propStoreInitialized != null)
			{
				for (int i = 0; i < this.propStoreInitialized.Length; i++)
				{
					byte[] buffer = new byte[this.dataAvailable[i]];
					long seekResult = this.childData.OrderQueue.Seek(this.propStoreInitialized[i], SeekOrigin.Begin);
					if (this.childData.OrderQueue.Read(buffer, 0, buffer.Length) != buffer.Length)
					{
						return;
					}
					this.childAddress.Add(buffer);
				}
			}
		}

		internal void OrderPartition()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.activeContainer))
			{
				AssemblyToken colorMap = this.windowEnabled[DatabaseScope.activeContainer];
				this.nextValues = new byte[colorMap.OrderQueue];
				int count = (int)colorMap.OrderQueue / 3;
				long seekResult = this.childData.OrderQueue.Seek(colorMap.ReduceGroup, SeekOrigin.Begin);
				for (int i = 0; i < count; i++)
				{
					short val = this.childData.EditStore();
					this.nextValues[3 * i] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
				for (int i = 0; i < count; i++)
				{
					short val = this.childData.EditStore();
					this.nextValues[3 * i + 1] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
				for (int i = 0; i < count; i++)
				{
					short val = this.childData.EditStore();
					this.nextValues[3 * i + 2] = (byte)(((255 * (ushort)val / 65535.0) + 0.5));
				}
			}
		}

		internal void AddPackage()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.childData))
			{
				AssemblyToken bitsPerSample = this.windowEnabled[DatabaseScope.childData];
				if (bitsPerSample.OrderQueue == 1)
				{
					this.nextVersion = new uint[1];
					this.nextVersion[0] = bitsPerSample.ReduceGroup;
					return;
				}
				long seekResult = this.childData.OrderQueue.Seek(bitsPerSample.ReduceGroup, SeekOrigin.Begin);
				this.nextVersion = new uint[bitsPerSample.OrderQueue];
				for (int i = 0; i < bitsPerSample.OrderQueue; i++)
				{
					if (bitsPerSample.LoadWindow == ActivityCollection.keywordsList)
					{
						this.nextVersion[i] = this.childData.BatchBuildAction();
					}
					else
					{
						this.nextVersion[i] = this.childData.LoadWindow();
					}
				}
			}
		}

		internal void AllocateClient()
		{
			if (this.windowEnabled.ContainsKey(DatabaseScope.reasonInstance))
			{
				AssemblyToken extraSamples = this.windowEnabled[DatabaseScope.reasonInstance];
				if (extraSamples.OrderQueue == 1)
				{
					this.containerCollection = new uint[1];
					this.containerCollection[0] = extraSamples.ReduceGroup;
					return;
				}
				long seekResult = this.childData.OrderQueue.Seek(extraSamples.ReduceGroup, SeekOrigin.Begin);
				this.containerCollection = new uint[extraSamples.OrderQueue];
				for (int i = 0; i < extraSamples.OrderQueue; i++)
				{
					if (extraSamples.LoadWindow == ActivityCollection.keywordsList)
					{
						this.containerCollection[i] = this.childData.BatchBuildAction();
					}
					else
					{
						this.containerCollection[i] = this.childData.LoadWindow();
					}
				}
			}
		}

		internal PdfCosStream OrderMethod(bool propStoreID)
		{
			AssemblyToken photometricInterpretation = null;
			this.colorLength = ClientHelper.propStoreID;
			if (!this.windowEnabled.ContainsKey(DatabaseScope.propStoreInitialized))
			{
				throw new Imaging.Tiff.TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
			}

			photometricInterpretation = this.windowEnabled[DatabaseScope.propStoreInitialized];
			this.colorLength = (ClientHelper)(int)photometricInterpretation.ReduceGroup;

			this.keywordsList = NodeSet.propStoreID;
			if (this.windowEnabled.ContainsKey(DatabaseScope.windowEnabled))
			{
				AssemblyToken compression = this.windowEnabled[DatabaseScope.windowEnabled];
				this.keywordsList = (NodeSet)(int)compression.ReduceGroup;
			}

			this.filterDisposed = 1;
			if (this.windowEnabled.ContainsKey(DatabaseScope.nameList))
			{
				AssemblyToken predictor = this.windowEnabled[DatabaseScope.nameList];
				this.filterDisposed = (int)predictor.ReduceGroup;
			}

			PdfCosStream returnValue = this.RegisterToolbar(this.keywordsList, this.filterDisposed, this.colorLength, propStoreID);

			switch (this.colorLength)
			{
				case ClientHelper.propStoreID:
				case ClientHelper.keywordsList:
					returnValue[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;

				case ClientHelper.colorLength:
					returnValue[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
					break;

				case ClientHelper.filterDisposed:
					if (this.nextValues != null)
					{
						PdfCosStream paletteStream = new PdfCosStream();
						paletteStream[PdfNames.Filter] = PdfNames.FlateDecode;
						paletteStream.InternalStream = LineType.OrderQueue(new MemoryStream(this.nextValues));

						PdfCosArray paletteArray = new PdfCosArray();
						paletteArray.Add(PdfNames.Indexed);
						paletteArray.Add(PdfNames.DeviceRGB);
						paletteArray.Add(new PdfCosNumber(((this.nextValues.Length / 3) - 1)));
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

		private PdfCosStream RegisterToolbar(NodeSet propStoreID, int keywordsList, ClientHelper colorLength, bool filterDisposed)
		{
			PdfCosStream imageStream = null;
			if (!this.propStoreID)
			{
				imageStream = new PdfCosStream();
			}
			else
			{
				ToolbarList imageWriteStream = new ToolbarList(this.childData.OrderQueue, this.containerCollection == null ? filterDisposed : false);
				imageWriteStream.managerLength += this.DeployEditor;
				imageStream = imageWriteStream;
			}

			imageStream[PdfNames.Subtype] = PdfNames.Image;
			imageStream[PdfNames.Width] = new PdfCosNumber(this.EnablePartition);
			imageStream[PdfNames.Height] = new PdfCosNumber(this.LoadEmulator);

			if (this.nextVersion != null)
			{
				imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(this.nextVersion[0]);
			}
			else
			{
				if (propStoreID == NodeSet.colorLength || propStoreID == NodeSet.filterDisposed)
				{
					imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
				}
				else
				{
					throw new Imaging.Tiff.TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
				}
			}

			PdfBlockStream maskStream = null;
			if (this.containerCollection != null)
			{
				maskStream = new PdfBlockStream();
			}

			PdfBlockStream dataStream = new PdfBlockStream();
			switch (propStoreID)
			{
				case NodeSet.propStoreID:
					if (!this.propStoreID)
					{
						if (this.containerCollection != null)
						{
							for (int i = 0; i < this.childAddress.Count; i++)
							{
								this.OpenPackage(new MemoryStream(this.childAddress[i]), colorLength, maskStream).WriteTo(dataStream);
							}
						}
						else
						{
							for (int i = 0; i < this.childAddress.Count; i++)
							{
								dataStream.Write(this.childAddress[i], 0, this.childAddress[i].Length);
							}
						}

						dataStream.Position = 0;
						imageStream.InternalStream = LineType.OrderQueue(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					if (!this.propStoreID)
					{
						for (int i = 0; i < this.childAddress.Count; i++)
						{
							PdfBlockStream writeStream = LineType.ReduceGroup(new MemoryStream(this.childAddress[i]));
							if (this.containerCollection != null)
							{
								writeStream = this.OpenPackage(writeStream, colorLength, maskStream);
							}
							writeStream.WriteTo(dataStream);
						}

						dataStream.Position = 0;
						imageStream.InternalStream = LineType.OrderQueue(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				case NodeSet.childData:
					if (!this.propStoreID)
					{
						PdfCosDictionary decodeParms = new PdfCosDictionary();
						decodeParms[PdfNames.Colors] = new PdfCosNumber(this.nextVersion.Length);
						decodeParms[PdfNames.BitsPerComponent] = new PdfCosNumber(this.nextVersion[0]);
						decodeParms[PdfNames.Columns] = imageStream[PdfNames.Width];
						decodeParms[PdfNames.Predictor] = new PdfCosNumber(2);

						ActionStack action = new ActionStack(null);
						for (int i = 0; i < this.childAddress.Count; i++)
						{
							action.OrderQueue(null, false);

							PdfBlockStream readStream = action.BuildIcon(new MemoryStream(this.childAddress[i]));
							if (keywordsList == 2)
							{
								PdfBlockStream predictorStream = new PdfBlockStream();

								LineType.JoinQueue(readStream, decodeParms, predictorStream);
								readStream = predictorStream;
							}

							if (this.containerCollection != null)
							{
								readStream = this.OpenPackage(readStream, colorLength, maskStream);
							}

							readStream.WriteTo(dataStream);
						}
						dataStream.Position = 0;
						imageStream.InternalStream = LineType.OrderQueue(dataStream);
					}

					imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
					break;

				case NodeSet.keywordsList:
				case NodeSet.colorLength:
				case NodeSet.filterDisposed:
					PdfCosDictionary decodeParmsCcitt = new PdfCosDictionary();
					decodeParmsCcitt[PdfNames.Columns] = new PdfCosNumber(this.EnablePartition);

					int k = 0;
					switch (propStoreID)
					{
						case NodeSet.colorLength: k = 0;
							break;

						case NodeSet.keywordsList: k = 1;
							break;

						default: k = -1;
							break;
					}
					decodeParmsCcitt[PdfNames.K] = new PdfCosNumber(k);

					if (colorLength == ClientHelper.propStoreID)
					{
						decodeParmsCcitt[PdfNames.BlackIs1] = new PdfCosBoolean(true);
					}

					if (!this.propStoreID)
					{
						if (propStoreID == NodeSet.filterDisposed)
						{
							int height = 0, width = 1;
							if (this.windowEnabled.ContainsKey(DatabaseScope.addressCache))
							{
								height = (int)this.windowEnabled[DatabaseScope.addressCache].ReduceGroup;
							}
							if (this.windowEnabled.ContainsKey(DatabaseScope.nextValues))
							{
								width = (int)this.windowEnabled[DatabaseScope.nextValues].ReduceGroup;
							}

							ViewDesigner specialDecoder = new ViewDesigner(propStoreID, this.EnablePartition, this.LoadEmulator, height, this.childAddress, width);
							dataStream = specialDecoder.SelectPath();
						}
						else
						{
							if (this.windowEnabled.ContainsKey(DatabaseScope.addressCache))
							{
								decodeParmsCcitt[PdfNames.Rows] = new PdfCosNumber(this.windowEnabled[DatabaseScope.addressCache].ReduceGroup);
							}

							PluginList decoder = new PluginList(decodeParmsCcitt);
							for (int i = 0; i < this.childAddress.Count; i++)
							{
								PdfBlockStream decodedStream = new PdfBlockStream();
								decoder.ChangeNetwork(new MemoryStream(this.childAddress[i]), decodedStream);
								decodedStream.WriteTo(dataStream);
								decoder.GenerateDisk();
							}

							decodeParmsCcitt[PdfNames.Rows] = null;
						}

						dataStream.Position = 0;
						CcittEncoder encoder = new CcittEncoder(this.EnablePartition, this.LoadEmulator, dataStream);
						imageStream.InternalStream = encoder.Encode();
					}

					imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

					decodeParmsCcitt[PdfNames.K] = new PdfCosNumber(-1);
					decodeParmsCcitt[PdfNames.BlackIs1] = new PdfCosBoolean(false);
					imageStream[PdfNames.DecodeParms] = decodeParmsCcitt;
					break;

				case NodeSet.windowEnabled:
					break;

				case NodeSet.propStoreInitialized:
					break;
			}

			if ((maskStream != null && maskStream.Length > 0) || (this.propStoreID && this.containerCollection != null))
			{
				PdfCosStream smaskStream = null;
				if (this.propStoreID)
				{
					ToolbarList maskWriteStream = new ToolbarList(this.childData.OrderQueue, filterDisposed);
					maskWriteStream.managerLength += this.DisposeEditor;
					smaskStream = maskWriteStream;
				}
				else
				{
					smaskStream = new PdfCosStream();
				}

				smaskStream[PdfNames.Width] = new PdfCosNumber(this.EnablePartition);
				smaskStream[PdfNames.Height] = new PdfCosNumber(this.LoadEmulator);
				smaskStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
				smaskStream[PdfNames.Subtype] = PdfNames.Image;
				smaskStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
				smaskStream[PdfNames.Filter] = PdfNames.FlateDecode;

				if (!this.propStoreID)
				{
					smaskStream.InternalStream = LineType.OrderQueue(maskStream);
				}

				imageStream[PdfNames.SMask] = smaskStream;
			}

			return imageStream;
		}

		private PdfBlockStream OpenPackage(Stream pixelStream, ClientHelper colorLength, Stream maskStream)
		{
			PdfBlockStream stream = new PdfBlockStream();

			int pixelSizeInBytes = 0;
			int colorSizeInBytes = 0;
			int pixelsPerRow = this.EnablePartition;
			bool useSMask = false;

			if (colorLength == ClientHelper.colorLength)
			{
				pixelSizeInBytes = this.nextVersion.Length * pixelsPerRow;
				colorSizeInBytes = 3 * pixelsPerRow;
			}

			byte[] buffer = new byte[pixelSizeInBytes];
			byte[] colorBuffer = new byte[colorSizeInBytes];

			while (pixelStream.Read(buffer, 0, buffer.Length) > 0)
			{
				for (int i = 0; i < pixelsPerRow; i++)
				{
					Array.Copy(buffer, i * this.nextVersion.Length, colorBuffer, 3 * i, 3);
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

			if (!useSMask)
			{
				maskStream.SetLength(0);
			}

			return stream;
		}

		private void DeployEditor(Stream outputStream, ControlResolver colorMode, long height)
		{
			PrintActivity();

			if (this.propStoreInitialized == null)
			{
				return;
			}

			byte[] buffer = new byte[1048576];
			byte[] pixelBuffer = new byte[1048576];
			byte[] maskBuffer = new byte[5242880];
			MemoryStream maskStream = new MemoryStream(maskBuffer);
			ToolboxQueue maskEncoder = new ToolboxQueue(maskStream, StreamCollection.propStoreID, ReferenceProvider.childAddress);

			int count = 0;
			int bytesRead = 0;

			switch (this.keywordsList)
			{
				case NodeSet.propStoreID:
					colorMode.BuildIcon.OrderPartition((int)height, 0);

					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							if (this.containerCollection != null)
							{
								count = 0;
								for (int i = 0; i < bytesRead; i += 4)
								{
									pixelBuffer[count++] = buffer[i];
									pixelBuffer[count++] = buffer[i + 1];
									pixelBuffer[count++] = buffer[i + 2];
								}

								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(pixelBuffer, 0, count);

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}
							else
							{
								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(buffer, 0, bytesRead);

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
					break;

				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					byte[] bufferTemp = null;
					long bufferLength = 0;
					PdfMemoryStream nativeStream = new PdfMemoryStream(8388608);
					ToolboxQueue nativeEncoder = new ToolboxQueue(nativeStream, StreamCollection.keywordsList, ReferenceProvider.childAddress);
					colorMode.BuildIcon.OrderPartition((int)height, 0);

					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							nativeStream.Position = 0;
							int encodedByteCount = nativeEncoder.Push(buffer, 0, bytesRead);
							bufferTemp = nativeStream.Buffer;
							bufferLength = nativeStream.Position;

							if (this.containerCollection != null)
							{
								count = 0;
								if (pixelBuffer.Length < bufferLength)
								{
									pixelBuffer = new byte[bufferLength];
								}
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

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}
							else
							{
								maskStream.Position = 0;
								encodedByteCount = maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}

						nativeStream.Position = 0;
						nativeEncoder.Finish();
						nativeEncoder.Reset();
						bufferTemp = nativeStream.Buffer;
						bufferLength = nativeStream.Position;

						if (bufferLength > 0)
						{
							if (this.containerCollection != null)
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

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}
							else
							{
								maskStream.Position = 0;
								maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
					break;

				case NodeSet.childData:
					MemoryStream memStream = new MemoryStream(buffer);
					PdfMemoryStream pdfMemStream = new PdfMemoryStream(8388608);
					ActionStack method = new ActionStack(null, true);
					int[] previousPixel = new int[5];
					int pixelCount = 0, sampleIndex = 0;
					int colorComponentCount = 1;
					switch (this.colorLength)
					{
						case ClientHelper.colorLength:
							colorComponentCount = 3;
							break;
						case ClientHelper.windowEnabled:
							colorComponentCount = 4;
							break;
					}
					if (this.containerCollection != null)
					{
						colorComponentCount += 1;
					}
					int width = this.EnablePartition;
					colorMode.BuildIcon.OrderPartition((int)height, 0);
					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						Array.Clear(previousPixel, 0, previousPixel.Length);
						pixelCount = 0; sampleIndex = 0;
						method.OrderQueue(null, true);
						method.SplitNetwork();

						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							memStream.Position = 0;
							pdfMemStream.Position = 0;
							method.JoinQueue();
							method.BuildIcon(memStream, pdfMemStream);
							bufferTemp = pdfMemStream.Buffer;
							bufferLength = pdfMemStream.Position;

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

							if (this.containerCollection != null)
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

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}
							else
							{
								maskStream.Position = 0;
								int encodedByteCount = maskEncoder.Push(bufferTemp, 0, (int)bufferLength);

								colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
							}

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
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

		private void DisposeEditor(Stream outputStream, ControlResolver colorMode, long height)
		{
			if (this.propStoreInitialized == null)
			{
				this.PrintActivity();
			}

			if (this.propStoreInitialized == null)
			{
				return;
			}

			byte[] buffer = new byte[65536];
			byte[] maskBuffer = new byte[65536];
			int count = 0;
			byte[] maskStreamBuffer = new byte[90000];
			MemoryStream maskStream = new MemoryStream(maskStreamBuffer);
			ToolboxQueue maskEncoder = new ToolboxQueue(maskStream, StreamCollection.propStoreID, ReferenceProvider.childAddress);

			int bytesRead = 0;

			switch (this.keywordsList)
			{
				case NodeSet.propStoreID:
					colorMode.BuildIcon.OrderPartition((int)height, 0);

					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							count = 0;
							for (int i = 0; i < bytesRead; i += 4)
							{
								maskBuffer[count++] = buffer[i + 3];
							}

							maskStream.Position = 0;
							int encodedByteCount = maskEncoder.Push(maskBuffer, 0, count);

							colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
					break;

				case NodeSet.dataAvailable:
				case NodeSet.childAddress:
					byte[] bufferTemp = null;
					long bufferLength = 0;
					PdfMemoryStream nativeStream = new PdfMemoryStream(8388608);
					ToolboxQueue nativeEncoder = new ToolboxQueue(nativeStream, StreamCollection.keywordsList, ReferenceProvider.childAddress);
					colorMode.BuildIcon.OrderPartition((int)height, 0);

					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							nativeStream.Position = 0;
							int encodedByteCount = nativeEncoder.Push(buffer, 0, bytesRead);
							bufferTemp = nativeStream.Buffer;
							bufferLength = nativeStream.Position;

							count = 0;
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

							colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}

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

							colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
					break;

				case NodeSet.childData:
					MemoryStream memStream = new MemoryStream(buffer);
					PdfMemoryStream pdfMemStream = new PdfMemoryStream(8388608);
					ActionStack method = new ActionStack(null, true);
					int[] previousPixel = new int[4];
					int pixelCount = 0, sampleIndex = 0;
					int colorComponentCount = 3;
					if (this.containerCollection != null)
					{
						colorComponentCount = 4;
					}

					int width = this.EnablePartition;
					colorMode.BuildIcon.OrderPartition((int)height, 0);
					for (int j = 0; j < this.propStoreInitialized.Length; j++)
					{
						previousPixel[0] = previousPixel[1] = previousPixel[2] = previousPixel[3] = 0;
						pixelCount = 0; sampleIndex = 0;
						method.OrderQueue(null, true);
						method.SplitNetwork();

						long seekResult = outputStream.Seek(this.propStoreInitialized[j], SeekOrigin.Begin);
						ToolboxResolver dataStream = new ToolboxResolver(outputStream, this.dataAvailable[j]);
						bytesRead = dataStream.Read(buffer, 0, buffer.Length);

						while (bytesRead > 0)
						{
							memStream.Position = 0;
							pdfMemStream.Position = 0;
							method.BuildIcon(memStream, pdfMemStream);
							bufferTemp = pdfMemStream.Buffer;
							bufferLength = pdfMemStream.Position;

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

							colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);

							bytesRead = dataStream.Read(buffer, 0, buffer.Length);
						}
					}

					maskStream.Position = 0;
					maskEncoder.Finish();
					maskEncoder.Reset();

					colorMode.BuildIcon.AddPackage(maskStreamBuffer, 0, (int)maskStream.Position, colorMode.SplitNetwork);
					colorMode.BuildIcon.AllocateClient(colorMode.SplitNetwork);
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
