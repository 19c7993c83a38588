/*
 * Models an axial shading whose state lives in the dictionary container inherited from PdfShading,
 * with a few cached objects alongside. The point, domain and extend properties read and write
 * entries of that dictionary directly. Function and the two colors are held in fields and mirrored
 * into the dictionary. Colors are tied to the function: setting a color stores its color space on
 * the base class and copies its components into C0 or C1 of an exponential function. A function
 * must therefore be in place before any color is set.
 */
using System;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	public class PdfAxialShading : PdfShading
	{
		#region Private or internal fields

		/// <summary>
		/// Cached function object; once the setter has run, the /Function entry holds its
		/// CosDictionary.
		/// </summary>
		private PdfFunction _function;
		/// <summary>
		/// Start and end colors are cached here and also written as C0 and C1 of the exponential
		/// function; after parsing they stay null unless both the function is exponential and a
		/// color space exists.
		/// </summary>
		private PdfColor _startColor;
		private PdfColor _endColor;
		#endregion

		#region Constructors
		/// <summary>
		/// Builds a new shading with an exponential function of exponent 1 over 0 to 1, two RGB
		/// colors, and a Coords array of four zeros.
		/// </summary>
		public PdfAxialShading()
		{
			this.ShadingDictionary[PdfNames.ShadingType] = new PdfCosNumber(2);

			PdfExponentialFunction defFunction = new PdfExponentialFunction();
			defFunction.Domain = new double[] { 0, 1 };
			defFunction.Exponent = 1;

			// The function must be assigned before the colors, because the color setters throw
			// unless Function is a PdfExponentialFunction, and they then write into it.
			this.Function = defFunction;

			this.StartColor = new PdfRgbColor((byte)0, (byte)0, (byte)0);
			this.EndColor = new PdfRgbColor((byte)1, (byte)1, (byte)1);

			// Indices 0 and 1 hold the start point and 2 and 3 the end point; the point setters
			// write into this array in place and expect it to exist already.
			this.ShadingDictionary[PdfNames.Coords] = new PdfCosArray(new double[4]);
		}

		/// <summary>
		/// Wraps a parsed dictionary. The base constructor has already read the color space, which
		/// is needed below to turn C0 and C1 back into colors.
		/// </summary>
		internal PdfAxialShading(PdfCosDictionaryContainer shadingDict)
			: base(shadingDict)
		{
			PdfCosDictionary fnc = shadingDict[PdfNames.Function] as PdfCosDictionary;

			if (fnc != null)
			{
				this._function = PdfFunction.CreateFromCosFunction(fnc);
			}

			// Colors can only be rebuilt when a color space was found and the function is
			// exponential; with any other function kind StartColor and EndColor return null.
			if (this.ColorSpace != null && this._function != null)
			{
				PdfExponentialFunction exFnc = this._function as PdfExponentialFunction;

				if (exFnc != null)
				{
					this._startColor = this.ColorSpace.CreateColor(exFnc.C0);
					this._endColor = this.ColorSpace.CreateColor(exFnc.C1);
				}
			}
		}
		#endregion

		#region Public Properties

		public PdfFunction Function
		{
			get
			{
				return this._function;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("Function", "Function cannot be null.");

				this._function = value;
				// Replaces the /Function entry so that the dictionary and the cached object refer
				// to the same function.
				this.ShadingDictionary[PdfNames.Function] = this._function.CosDictionary;
			}
		}

		public PdfPoint StartPoint
		{
			get
			{
				PdfPoint startPoint = null;
				// Returns null when /Coords is missing or is not an array; otherwise reads its
				// first two numbers.
				PdfCosArray coord = this.ShadingDictionary[PdfNames.Coords] as PdfCosArray;

				if (coord != null)
				{
					double[] cVals = coord.ToDoubleArray();
					startPoint = new PdfPoint(cVals[0], cVals[1]);
				}

				return startPoint;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("StartPoint cannot be null.");

				// Overwrites only indices 0 and 1 of the existing array, leaving the end point
				// untouched.
				PdfCosArray coord = this.ShadingDictionary[PdfNames.Coords] as PdfCosArray;

				coord[0] = new PdfCosNumber(value.X);
				coord[1] = new PdfCosNumber(value.Y);
			}
		}

		public PdfPoint EndPoint
		{
			get
			{
				PdfPoint endPoint = null;
				PdfCosArray coord = this.ShadingDictionary[PdfNames.Coords] as PdfCosArray;

				if (coord != null)
				{
					double[] cVals = coord.ToDoubleArray();
					endPoint = new PdfPoint(cVals[2], cVals[3]);
				}

				return endPoint;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("EndPoint cannot be null.");

				// Overwrites indices 2 and 3, so Coords must already have four entries.
				PdfCosArray coord = this.ShadingDictionary[PdfNames.Coords] as PdfCosArray;

				coord[2] = new PdfCosNumber(value.X);
				coord[3] = new PdfCosNumber(value.Y);
			}
		}

		public double[] Domain
		{
			get
			{
				double[] domain = null;
				PdfCosArray dom = this.ShadingDictionary[PdfNames.Domain] as PdfCosArray;

				if (dom != null)
				{
					domain = dom.ToDoubleArray();
				}

				return domain;
			}
			// Requires exactly two values and clamps each into 0 to 1 inside the passed array
			// itself, so {-0.5, 2} is stored as {0, 1}. A null value assigns null to the /Domain
			// entry instead.
			set
			{
				if (value != null)
				{
					if (value.Length != 2)
						throw new ArgumentOutOfRangeException("Domain", "Domain array must have 2 elements.");

					if (value[0] < 0)
						value[0] = 0;

					if (value[0] > 1)
						value[0] = 1;

					if (value[1] < 0)
						value[1] = 0;

					if (value[1] > 1)
						value[1] = 1;

					this.ShadingDictionary[PdfNames.Domain] = new PdfCosArray(value);
					return;
				}

				this.ShadingDictionary[PdfNames.Domain] = null;
			}
		}

		public PdfColor StartColor
		{
			get
			{
				return this._startColor;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("StartColor", "StartColor cannot be null.");

				this._startColor = value;
				// The color's own color space becomes the shading's color space, and it is stored
				// before the function type is checked.
				this.ColorSpace = this._startColor.ColorSpace;

				PdfExponentialFunction exFunc = this.Function as PdfExponentialFunction;

				if (exFunc == null)
					throw new ArgumentException("StartColor can be set only when the shading function is a PdfExponentialFunction object.");

				// The components become the function's output at the start of its domain.
				exFunc.C0 = this._startColor.Components;
			}
		}

		public PdfColor EndColor
		{
			get
			{
				return this._endColor;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("EndColor", "EndColor cannot be null.");

				this._endColor = value;
				this.ColorSpace = this._endColor.ColorSpace;

				PdfExponentialFunction exFunc = this.Function as PdfExponentialFunction;

				if (exFunc == null)
					throw new ArgumentException("EndColor can be set only when the shading function is a PdfExponentialFunction object.");

				// Works like the StartColor setter but writes C1, the output at the end of the
				// domain.
				exFunc.C1 = this._endColor.Components;
			}
		}

		public bool ExtendStart
		{
			get
			{
				var extendStart = false;
				// Returns false when the array is missing, has fewer than two entries, or has a
				// non-boolean first entry.
				var ext = this.ShadingDictionary.GetKeyValueAsArray("/Extend", null);

				if (ext != null && ext.Length >= 2)
				{
					var val = ext[0] as PdfCosBoolean;
					if (val != null)
					{
						extendStart = val.Value;
					}
				}

				return extendStart;
			}
			set
			{
				// Ensures a two-entry boolean array before writing. A missing array is created as
				// [false, false] and a one-entry array is padded with false, so both extend
				// getters, which need two entries, can read it.
				var ext = this.ShadingDictionary[PdfNames.Extend] as PdfCosArray;

				if (ext == null)
				{
					ext = new PdfCosArray();
					ext.Add(new PdfCosBoolean(false));
					ext.Add(new PdfCosBoolean(false));
					this.ShadingDictionary[PdfNames.Extend] = ext;
				}

				if (ext.Length == 1)
				{
					ext.Add(new PdfCosBoolean(false));
				}

				if (ext != null)
				{
					ext[0] = new PdfCosBoolean(value);
				}
			}
		}

		public bool ExtendEnd
		{
			get
			{
				var extendEnd = false;
				var ext = this.ShadingDictionary[PdfNames.Extend] as PdfCosArray;

				if (ext != null)
				{
					if (ext.Length >= 2)
					{
						var val = ext[1] as PdfCosBoolean;
						if (val != null)
						{
							extendEnd = val.Value;
						}
					}
				}

				return extendEnd;
			}
			set
			{
				// Applies the same normalisation as ExtendStart, then writes index 1.
				var ext = this.ShadingDictionary[PdfNames.Extend] as PdfCosArray;

				if (ext == null)
				{
					ext = new PdfCosArray();
					ext.Add(new PdfCosBoolean(false));
					ext.Add(new PdfCosBoolean(false));
					this.ShadingDictionary[PdfNames.Extend] = ext;
				}

				if (ext.Length == 1)
				{
					ext.Add(new PdfCosBoolean(false));
				}

				if (ext != null)
				{
					ext[1] = new PdfCosBoolean(value);
				}
			}
		}
		#endregion
	}
}
