using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Represents operator of inline image. Operands: ImageDictionary, ImageData
	/// </summary>
	public class PdfBeginImageDataOperator : PdfContentStreamOperator
	{
		private PdfCosDictionary _dictionary;
		private byte[] _data;

		/// <summary>
		/// Creates a new instance of <see cref="PdfBeginImageDataOperator"/> class.
		/// </summary>
		public PdfBeginImageDataOperator()
			: base(PdfContentStreamOperatorType.BeginImageData)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="PdfBeginImageDataOperator"/> class.
		/// </summary>
		/// <param name="imageDictionary">Image dictionary.</param>
		/// <param name="imageData">Image data.</param>
		public PdfBeginImageDataOperator(PdfCosDictionary imageDictionary, byte[] imageData) 
			: base(PdfContentStreamOperatorType.BeginImageData)
		{
			_dictionary = imageDictionary; 
			_data = imageData;
		}

		/// <summary>
		/// Gets or sets image dictionary.
		/// </summary>
		public PdfCosDictionary ImageDictionary
		{
			get
			{
				return _dictionary;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ImageDictionary");
				}
				_dictionary = value;
			}
		}

		/// <summary>
		/// Gets or sets image data with dictionary filters applied.
		/// </summary>
		public byte[] ImageData
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		internal override void WriteOperator(Stream outputStream)
		{
			if (_dictionary != null)
			{
				outputStream.Write("BI\n");	

				ControlResolver cosResolver = new ControlResolver(0, outputStream, new WindowSerializer(), false);
				foreach (KeyValuePair<PdfCosName, PdfCosObject> item in _dictionary.Items)
				{
					outputStream.Write(item.Key.Value);
					outputStream.WriteByte((byte)' ');
					PdfCosDictionaryContainer container = item.Value as PdfCosDictionaryContainer;
					if (container != null)
					{
						outputStream.Write(new long[] { container.ObjectNumber });
						outputStream.Write("0 R");
					}
					else
					{
						item.Value.Save(cosResolver, 0);
					}
					outputStream.WriteByte((byte)'\n');
				}

				outputStream.Write("ID\n");
				outputStream.Write(_data, 0, _data.Length);
				outputStream.WriteByte((byte)'\n');
				outputStream.Write("EI\n");
			}
		}
	}
}
