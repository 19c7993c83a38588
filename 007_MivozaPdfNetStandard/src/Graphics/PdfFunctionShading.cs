/*
 * Models a function-based shading, type 1. Its Function, Domain and Matrix properties map onto
 * entries of the dictionary container held by PdfShading. Function is cached in a field and
 * mirrored into /Function, while Domain and Matrix are read from and written to the dictionary
 * directly.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	public class PdfFunctionShading : PdfShading
	{
		#region Private or internal fields
		/// <summary>
		/// Cached function; null until one is parsed or assigned.
		/// </summary>
		private PdfFunction _function;
		#endregion

		#region Constructors
		/// <summary>
		/// Sets only the shading type, so Function stays null and no /Function entry exists until
		/// one is assigned.
		/// </summary>
		public PdfFunctionShading()
		{
			this.ShadingDictionary[PdfNames.ShadingType] = new PdfCosNumber(1);
		}

		internal PdfFunctionShading(PdfCosDictionaryContainer shadingDict)
			: base(shadingDict)
		{
			// When /Function is not a dictionary, the cached function stays null.
			PdfCosDictionary fnc = shadingDict[PdfNames.Function] as PdfCosDictionary;

			if (fnc != null)
			{
				this._function = PdfFunction.CreateFromCosFunction(fnc);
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
				// Keeps the /Function entry pointing at the assigned function's dictionary.
				this.ShadingDictionary[PdfNames.Function] = this._function.CosDictionary;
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
			// Needs four values, each clamped into 0 to 1 inside the passed array; for example
			// {-1, 0.5, 0, 3} becomes {0, 0.5, 0, 1}. A null value assigns null to /Domain.
			set
			{
				if (value != null)
				{
					if (value.Length != 4)
						throw new ArgumentOutOfRangeException("Domain", "Domain array must have 4 elements.");

					if (value[0] < 0)
						value[0] = 0;

					if (value[0] > 1)
						value[0] = 1;

					if (value[1] < 0)
						value[1] = 0;

					if (value[1] > 1)
						value[1] = 1;

					if (value[2] < 0)
						value[2] = 0;

					if (value[2] > 1)
						value[2] = 1;

					if (value[3] < 0)
						value[3] = 0;

					if (value[3] > 1)
						value[3] = 1;

					this.ShadingDictionary[PdfNames.Domain] = new PdfCosArray(value);
					return;
				}

				this.ShadingDictionary[PdfNames.Domain] = null;
			}
		}

		public double[] Matrix
		{
			get
			{
				double[] matrix = null;
				PdfCosArray m = this.ShadingDictionary[PdfNames.Matrix] as PdfCosArray;

				if (m != null)
				{
					matrix = m.ToDoubleArray();
				}

				return matrix;
			}
			// Takes six numbers as given, with no range check, and throws for any other length; a
			// null value assigns null to /Matrix.
			set
			{
				if (value != null)
				{
					if (value.Length != 6)
						throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 6 elements.");

					this.ShadingDictionary[PdfNames.Matrix] = new PdfCosArray(value);
					return;
				}

				this.ShadingDictionary[PdfNames.Matrix] = null;
			}
		}
		#endregion
	}
}
