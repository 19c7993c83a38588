/*
 * Wraps a point-data dictionary whose Names array labels each coordinate column and whose XPTS
 * array holds rows of numbers. The properties read and write that dictionary directly and cache
 * nothing, so the wrapper and CosDictionary always agree. PointTypes converts the names LAT, LON
 * and ALT to and from enum values. ExtendedPoints converts XPTS to and from jagged double arrays.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	public class PdfPointData
	{
		public PdfPointData()
		{
			// A new instance starts with Type PtData and Subtype Cloud, and has no Names or XPTS
			// until they are set.
			cosPointData = new PdfCosDictionaryContainer();
			cosPointData[PdfNames.Type] = PdfNames.PtData;
			cosPointData[PdfNames.Subtype] = PdfNames.Cloud;
		}

		internal PdfPointData(PdfCosDictionary cosPointData)
		{
			this.cosPointData = cosPointData;
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return cosPointData;
			}
		}

		public PdfPointDataType[] PointTypes
		{
			get
			{
				PdfPointDataType[] pointTypes = null;
				// Returns null when Names is missing or is not an array.
				var cosNames = cosPointData[PdfNames.Names] as PdfCosArray;
				if (cosNames != null)
				{
					pointTypes = new PdfPointDataType[cosNames.Length];
					for (var c = 0; c < pointTypes.Length; c++)
					{
						var name = cosNames.GetElementAsString(c);
						// Element strings carry the leading slash. Any other name leaves its slot
						// at the enum's default value.
						if (name == "/LAT")
						{
							pointTypes[c] = PdfPointDataType.Latitude;
						}
						else if (name == "/LON")
						{
							pointTypes[c] = PdfPointDataType.Longitude;
						}
						else if (name == "/ALT")
						{
							pointTypes[c] = PdfPointDataType.Altitude;
						}
					}
				}

				return pointTypes;
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("PointTypes");
				}

				var pointTypes = new PdfCosArray();
				// Enum values other than the three handled here are skipped, so the stored array
				// can be shorter than value.
				for (var c = 0; c < value.Length; c++)
				{
					if (value[c] == PdfPointDataType.Latitude)
					{
						pointTypes.Add(PdfNames.LAT);
					}
					else if (value[c] == PdfPointDataType.Longitude)
					{
						pointTypes.Add(PdfNames.LON);
					}
					else if (value[c] == PdfPointDataType.Altitude)
					{
						pointTypes.Add(PdfNames.ALT);
					}
				}

				cosPointData[PdfNames.Names] = pointTypes;
			}
		}

		public double[][] ExtendedPoints
		{
			get
			{
				double[][] extendedPoints = null;
				var cosXTPS = cosPointData[PdfNames.XPTS] as PdfCosArray;
				if (cosXTPS != null)
				{
					extendedPoints = new double[cosXTPS.Length][];
					for (var c = 0; c < cosXTPS.Length; c++)
					{
						var cosXTP = cosXTPS[c] as PdfCosArray;
						// Rows that are not arrays stay null in the result.
						if (cosXTP != null)
						{
							extendedPoints[c] = cosXTP.ToDoubleArray();
						}
					}
				}

				return extendedPoints;
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("ExtendedPoints");
				}

				var cosXTPS = new PdfCosArray();
				cosPointData[PdfNames.XPTS] = cosXTPS;

				for (var c = 0; c < value.Length; c++)
				{
					var xtp = value[c];
					// Null rows are skipped, so [[1,2], null, [3,4]] stores two rows and reads
					// back as an array of length 2.
					if (xtp != null)
					{
						cosXTPS.Add(new PdfCosArray(xtp));
					}
				}
			}
		}

		#region Fields

		private PdfCosDictionary cosPointData;

		#endregion Fields
	}
}
