/*
 * Collects the page's content stream operators, in parse order, into Operators, and passes only
 * form XObject display operators on to the output. Because the base class recurses into a form
 * when output is non-empty, the operators inside nested forms are collected as well.
 * TransformContent parses only an array Contents entry and does not write the page content back.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Internal transform used to extract ordered content stream operators for page.
	/// </summary>
	internal class DomainResolver : PdfPageTransform
	{
		/// <summary>
		/// Initializes new instance of DomainResolver.
		/// </summary>
		internal DomainResolver()
			: base()
		{
			this.operators = new PdfContentStreamOperatorCollection();
		}

		/// <summary>
		/// Gets collection of content stream operators used in target page.
		/// </summary>
		internal PdfContentStreamOperatorCollection Operators
		{
			get { return this.operators; }
		}

		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			this.operators.Add(input);

			// Forwarding this operator is what lets the base HandleOperator descend into the form,
			// because it skips the form when output is empty.
			PdfDisplayFormXObjectOperator displayFormOperator = input as PdfDisplayFormXObjectOperator;
			if (displayFormOperator != null)
			{
				output.Add(displayFormOperator);
			}
		}

		internal override void TransformContent()
		{

			this.transformedStreams.Push(new PdfBlockStream());

			this.outputOperators = new List<PdfContentStreamOperator>();

			this.Setup();

			// A Contents entry that is a single stream, rather than an array, is not parsed here,
			// so Operators stays empty for it.
			PdfCosArray contents = this.context.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			if (contents != null)
			{

				NodeType parser = new NodeType(this);
				parser.Context = context;
				for (int i = 0; i < contents.Length; i++)
				{
					PdfCosStream stream = contents[i] as PdfCosStream;
					if (stream != null)
					{
						parser.ParseContent(stream.DecodedStream, false, false);
					}
				}
				parser.HandleEndParsing();


			}

			this.CleanUp();
		}

		private PdfContentStreamOperatorCollection operators;
	}
}
