/*
 * Walks a PDF content stream in one of two modes chosen by RemoveContent. In read mode it collects
 * the /Contents text of marked-content sections whose property list has /Subtype /BatesN,
 * descending into Form XObjects drawn with Do and appending their numbers after its own. In remove
 * mode it copies each operator's raw bytes to OutputStream except for those inside such a section,
 * tracking nesting depth so the whole section, from its opening BDC through its closing EMC, is
 * dropped. Nested parsers share one activeForms set so a form that draws itself is parsed only
 * once per chain.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NetStandard
{
	internal class BatesNumberContentParser : PdfContentParser
	{
		internal BatesNumberContentParser()
		{ 
			batesNumbers = new List<string>();
			outputStream = new PdfBlockStream();
			// Reused for chunked copying of operator bytes in remove mode, so operators larger
			// than 16384 bytes are copied in several passes.
			copyBuffer = new byte[16384];
			markedContentDepth = 0;
			// A value of -1 means no Bates section is open; otherwise it holds the stream offset
			// of the BDC that opened one.
			batesNumberStart = -1;
			activeForms = new HashSet<PdfCosStream>();
		}

		private HashSet<PdfCosStream> activeForms;

		private bool removeContent;
        internal bool RemoveContent
		{
			get
			{
				return removeContent;
			}
			set
			{
				removeContent = value;
			}
		}

		private byte[] copyBuffer;

		private PdfBlockStream outputStream;
		internal PdfBlockStream OutputStream
		{
			get
			{
				return outputStream;
			}
			set
			{
				outputStream = value;
			}
		}

		private int markedContentDepth;
		
        private long batesNumberStart;
		
        private List<string> batesNumbers;
		internal List<string> BatesNumbers
		{
			get
			{
				return batesNumbers;
			}
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (removeContent)
			{
				HandleRemoveOperator(op, doubleOperands, objectOperands);
			}
			else
			{
				HandleReadOperator(op, doubleOperands, objectOperands);
			}
		}

        internal void HandleReadOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                PdfCosStream xObject = FindXObjectInResources(context as PdfCosDictionary, name);

                if (xObject != null)
                {
                    // Add returns false when this form is already being parsed higher up the
                    // chain, which stops endless recursion on self-referencing forms.
                    if (xObject.GetKeyValueAsString("/Subtype", "") == "/Form" && activeForms.Add(xObject))
                    {
                        BatesNumberContentParser parser = new BatesNumberContentParser();
                        parser.activeForms = activeForms;
                        // The form is linked to the current context only while it is parsed, and
                        // the link is cleared again afterwards.
                        xObject[PdfNames.Parent] = context as PdfCosDictionary;
                        parser.Context = xObject;
                        parser.RemoveContent = removeContent;
                        parser.ParseContent(xObject.DecodedStream, false, true);
                        xObject[PdfNames.Parent] = null;
                        activeForms.Remove(xObject);

                        for (int i = 0; i < parser.BatesNumbers.Count; i++)
                        {
                            batesNumbers.Add(parser.BatesNumbers[i]);
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // An inline image carries raw data after ID, so that data must be skipped by hand
                // until the EI operator is found, or the parser would misread it as operators.
                PdfCosDictionary props = uriHandle.ParseDictionary(workBuffer, 0, 0);

                int value = uriHandle.Stream.ReadByte();
                // A CR LF pair after ID counts as a single end-of-line before the image data.
                if (value == (int)'\r')
                {
                    if (uriHandle.Stream.Peek() == (int)'\n')
                    {
                        value = uriHandle.Stream.ReadByte();
                    }
                }

                int previous = 0;

                while (value != -1)
                {
                    if (value == (int)'E')
                    {
                        value = uriHandle.Stream.ReadByte();
                        if (value == (int)'I')
                        {
                            if (StubType.IsWhiteSpace(uriHandle.Stream.Peek()) &&
                                (StubType.IsWhiteSpace(previous) || previous == (int)'>' || previous == (int)'~'))
                            {
                                break;
                            }
                        }
                    }

                    previous = value;
                    value = uriHandle.Stream.ReadByte();
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                if (objectOperands.Count > 1)
                {
                    PdfCosDictionary props = objectOperands[1] as PdfCosDictionary;
                    if (props != null && props.GetKeyValueAsString("/Subtype", "") == "/BatesN")
                    {
                        string gimpProps = props.GetKeyValueAsString("/Contents", "");
                        if (gimpProps != "")
                        {
                            batesNumbers.Add(gimpProps);
                        }
                    }
                }
            }
        }

        internal void HandleRemoveOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // The operator's byte length, taken before base handling, is the amount copied if the
            // operator is kept.
            long remaining = operatorEndIndex - operatorStartIndex;

            if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                // Inside a Bates section, every nested BDC only deepens the nesting so its
                // matching EMC is also swallowed.
                if (markedContentDepth > 0)
                {
                    markedContentDepth++;
                }
                else if (objectOperands.Count > 1)
                {
                    PdfCosDictionary props = objectOperands[1] as PdfCosDictionary;

                    if (props != null)
                    {
                        if (props.GetKeyValueAsString("/Subtype", "") == "/BatesN")
                        {
                            markedContentDepth++;
                            batesNumberStart = operatorStartIndex;
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {                
                if (markedContentDepth > 0)
                { 
                    markedContentDepth++;
                }
            }

            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                if (markedContentDepth > 0)
                {
                    markedContentDepth--;
                }
            }

            if (markedContentDepth == 0)
			{
                // Operators are kept only outside a Bates section; the EMC that closes one leaves
                // the depth at 0 but has batesNumberStart >= 0, so it is dropped with the rest.
                // For example, BDC(/BatesN) BMC EMC EMC gives depths 1, 2, 1, 0 and none of the
                // four are written.
                if (op != PdfContentStreamOperatorType.EndMarkedContent || (op == PdfContentStreamOperatorType.EndMarkedContent && batesNumberStart < 0L))
				{
					base.HandleOperator(op, doubleOperands, objectOperands);

					// The raw bytes are copied from the operator's start offset, so the output
					// keeps the original encoding rather than a re-serialized form.
					uriHandle.Stream.Position = operatorStartIndex;

					while (remaining > 0)
					{
						int count = (int) System.Math.Min(remaining, copyBuffer.Length);
						count = uriHandle.Stream.Read(copyBuffer, 0, count);
						outputStream.Write(copyBuffer, 0, count);
						remaining -= count;
					}
				}

                if (op == PdfContentStreamOperatorType.EndMarkedContent && batesNumberStart >= 0L)
				{
					// Clearing the marker after the closing EMC lets later EMCs outside any Bates
					// section be copied again.
					batesNumberStart = -1;
				}
			}
        }
    }
}
