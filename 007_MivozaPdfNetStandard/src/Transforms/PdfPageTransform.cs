/*
 * Runs a content transform over a page, form or tiling pattern. TransformContent pushes an output
 * buffer and parses each content stream. HandleOperator passes every operator to the overridable
 * TransformOperator and writes the returned operators, one per line, into the buffer on top of the
 * stack. The buffer is then popped, compressed if it is large enough, and stored back into the
 * container. Form XObjects and tiling patterns that stay in the output are transformed recursively
 * through the same instance, with context swapped in and restored around each nested run.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
	public class PdfPageTransform
	{
		public PdfPageTransform()
		{
			// This holds one output buffer per level of nesting. Nested content writes into its
			// own buffer while the outer buffer waits underneath.
			this.transformedStreams = new Stack<PdfBlockStream>();
			this.workBuffer = new byte[4096];
			this.activeContainers = new HashSet<object>();
		}

		private HashSet<object> activeContainers;

		private void TransformNestedContent(PdfContentStreamContainer container)
		{
			if (container == null || container == this.context)
			{
				return;
			}
			object key = container.ContentStreamContainer;
			object currentKey = this.context.ContentStreamContainer;
			// A null key, the current container, or any container already being transformed
			// further up is skipped. This stops self- or cycle-referencing forms from recursing
			// without end.
			if (key == null || key == currentKey || this.activeContainers.Contains(key))
			{
				return;
			}

			PdfContentStreamContainer swap = this.context;
			// Added is true only when this call inserted the key, so the finally block removes
			// only what it added.
			bool added = currentKey != null && this.activeContainers.Add(currentKey);
			this.context = container;
			// Context is restored in finally, so an exception thrown by the nested content does
			// not leave the transform pointing at it.
			try
			{
				this.TransformContent();
			}
			finally
			{
				this.context = swap;
				if (added)
				{
					this.activeContainers.Remove(currentKey);
				}
			}
		}

		public PdfContentStreamContainer Context
		{
			get { return this.context; }
			internal set { this.context = value; }
		}

		protected List<PdfContentStreamOperator> outputOperators;
		protected PdfContentStreamContainer context;
		protected Stack<PdfBlockStream> transformedStreams;
		protected byte[] workBuffer;

		internal virtual void TransformContent()
		{
			this.transformedStreams.Push(new PdfBlockStream());

			this.outputOperators = new List<PdfContentStreamOperator>();

			this.Setup();

			// Contents can be an array, a single stream, or absent. When absent, the container
			// itself is parsed as the stream, as with a form or pattern.
			PdfCosArray contents = this.context.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			if (contents == null)
			{
				contents = new PdfCosArray();
				PdfCosStream singleStream = this.context.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;
				if (singleStream != null)
				{
					contents.Add(singleStream);
				}
				else
				{
					contents.Add(this.Context.ContentStreamContainer);
				}
			}

			if (contents != null)
			{

				NetStandard.NodeType conmponents = new NetStandard.NodeType(this);
				conmponents.Context = context;
				for (int i = 0; i < contents.Length; i++)
				{
					PdfCosStream stream = contents[i] as PdfCosStream;
					if (stream != null)
					{
						conmponents.ParseContent(stream.DecodedStream, false, false);
					}
				}
				conmponents.HandleEndParsing();


			}

			PdfBlockStream transformedStream = this.transformedStreams.Pop();

			PdfCosName filter = null;
			// Output longer than 16 bytes is Flate-encoded. Shorter output is stored raw, with a
			// null Filter.
			if (transformedStream.Length > 16)
			{
				transformedStream = LineType.FlateEncode(transformedStream);
				filter = PdfNames.FlateDecode;
			}

			// A page's Contents is replaced by one new stream, which merges all the original
			// streams. Any other container has its own stream data and Filter replaced.
			if (this.context.ContentStreamContainer[PdfNames.Contents] != null)
			{
				PdfCosStream cosStream = new PdfCosStream();
				cosStream[PdfNames.Filter] = filter;
				cosStream.InternalStream = transformedStream;

				this.context.ContentStreamContainer[PdfNames.Contents] = cosStream;

				(this.context as PdfPage).InitPageGraphics();
			}
			else
			{
				(this.context.ContentStreamContainer as PdfCosStream).InternalStream = transformedStream;
				this.context.ContentStreamContainer[PdfNames.Filter] = filter;
			}

			this.CleanUp();
		}

		internal void HandleOperator(PdfContentStreamOperator input)
		{
			input.Context = this.context;
			// TransformOperator may drop the operator, replace it, or add more operators.
			this.TransformOperator(input, this.outputOperators);

			PdfBlockStream transformedStream = this.transformedStreams.Peek();

			for (int i = 0; i < this.outputOperators.Count; i++)
			{
				this.outputOperators[i].WriteOperator(transformedStream);
				transformedStream.WriteByte((byte)'\n');
			}

			// A form is visited only if the transform left something in the output for this
			// operator.
			PdfDisplayFormXObjectOperator displayFormOperator = input as PdfDisplayFormXObjectOperator;
			if (displayFormOperator != null)
			{
				if (this.outputOperators.Count > 0)
				{
					this.outputOperators.Clear();

					this.TransformNestedContent(displayFormOperator.FormXObject);
				}
			}

			PdfSetStrokeColorNOperator setStrokeColorNOperator = input as PdfSetStrokeColorNOperator;
			if (setStrokeColorNOperator != null)
			{
				// A pattern is visited only when the output still contains this exact operator. If
				// it was replaced, for example with SC by the RGB transform, no pattern is
				// followed.
				if (this.outputOperators.IndexOf(setStrokeColorNOperator) != -1)
				{
					if (setStrokeColorNOperator.PatternID != null)
					{
						PdfTilingPattern tiling = PdfPattern.CreateFromDictionary(this.context.GetPatternResource(setStrokeColorNOperator.PatternID)) as PdfTilingPattern;

						if (tiling != null)
						{
							this.outputOperators.Clear();

							this.TransformNestedContent(tiling.PatternContainer);
						}
					}
				}
			}

			PdfSetFillColorNOperator setFillColorNOperator = input as PdfSetFillColorNOperator;
			if (setFillColorNOperator != null)
			{
				if (this.outputOperators.IndexOf(setFillColorNOperator) != -1)
				{
					if (setFillColorNOperator.PatternID != null)
					{
						PdfTilingPattern tiling = PdfPattern.CreateFromDictionary(this.context.GetPatternResource(setFillColorNOperator.PatternID)) as PdfTilingPattern;

						if (tiling != null)
						{
							this.outputOperators.Clear();

							this.TransformNestedContent(tiling.PatternContainer);
						}
					}
				}
			}

			// The list is emptied so the next operator starts from an empty output.
			this.outputOperators.Clear();
		}

		protected virtual void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			output.Add(input);
		}

		protected virtual void Setup()
		{
		}

		protected virtual void CleanUp()
		{
		}
	}
}
