/*
 * Stamps a per-page Bates number onto the pages of a fixed document, reads it back, and strips it
 * again. WriteBatesNumber draws each number from the provider inside an /Artifact marked-content
 * sequence. The property dictionary of that sequence is typed Pagination/BatesN, and the page's
 * PieceInfo gets an entry whose /Private name is /BatesN. ReadBatesNumber runs
 * BatesNumberContentParser over the page's content streams and keeps the last number found.
 * RemoveBatesNumber uses the same parser in removal mode to rewrite those streams, then clears
 * /BatesN PieceInfo entries on the page and on nested form XObjects.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a set of PDF Bates numbers.
	/// </summary>
	public class PdfBatesNumber
	{
		/// <summary>
		/// Every member is static, and the internal constructor stops code outside the assembly
		/// from creating instances.
		/// </summary>
		internal PdfBatesNumber(){}

		/// <summary>
		/// Adds Bates numbers to the PdfFixedDocument.
		/// </summary>
		/// <param name="document">The PdfFixedDocument.</param>
		/// <param name="batesNumberProvider">The PdfBatesNumberProvider.</param>
		/// <param name="batesNumberAppearance">The PdfBatesNumberAppearance.</param>
		public static void WriteBatesNumber(PdfFixedDocument document, PdfBatesNumberProvider batesNumberProvider, PdfBatesNumberAppearance batesNumberAppearance)
		{
			if(document == null)
			{
				throw new ArgumentNullException("document");
			}

			if(batesNumberProvider == null)
			{
				throw new ArgumentNullException("batesNumberProvider");
			}

			if(batesNumberAppearance == null)
			{
				throw new ArgumentNullException("batesNumberAppearance");
			}

			// One dictionary serves every page; only /Contents is overwritten on each pass, just
			// before that page's BeginMarkedContent call.
			PdfCosDictionary markedDictionary = new PdfCosDictionary();
			markedDictionary[PdfNames.Type] = PdfNames.Pagination;
			markedDictionary[PdfNames.Subtype] = PdfNames.BatesN;

            // The settings are fetched once and written as /DocSettings into every page's
            // PieceInfo entry.
            string settings = batesNumberProvider.GetSettings();
			for (int i = 0; i < document.Pages.Count; i++)
			{
				// The provider is indexed by the zero-based page position, so the third page asks
				// for GetBatesNumber(2).
				string batesNumber = batesNumberProvider.GetBatesNumber(i);

                PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions(batesNumberAppearance.Font, null, batesNumberAppearance.Brush);
				PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
				layoutOptions.X = batesNumberAppearance.Location.X;
				layoutOptions.Y = batesNumberAppearance.Location.Y;
				layoutOptions.HorizontalAlign = batesNumberAppearance.HorizontalAlign;
				layoutOptions.VerticalAlign = batesNumberAppearance.VerticalAlign;


				// /Contents repeats the drawn text in the marked-content properties, so the number
				// can be read from them without reading the drawn glyphs.
				markedDictionary[PdfNames.Contents] = new PdfCosString(batesNumber);

				// The artifact sequence must open before DrawString and close after it, so that
				// the stamp alone is wrapped.
				document.Pages[i].Graphics.BeginMarkedContent("/Artifact", markedDictionary);
				document.Pages[i].Graphics.DrawString(batesNumber, appearanceOptions, layoutOptions);
				document.Pages[i].Graphics.EndMarkedContent();

				//write data to PieceInfo

				PdfCosDictionary pieceInfo = document.Pages[i].CosDictionary[PdfNames.PieceInfo] as PdfCosDictionary;
				// A new PieceInfo dictionary is made only when the entry is missing or is not a
				// dictionary; other keys already in an existing one are kept.
				if (pieceInfo == null)
				{
					pieceInfo = new PdfCosDictionary();
					document.Pages[i].CosDictionary[PdfNames.PieceInfo] = pieceInfo;
				}

				PdfCosDictionary gimpPieceInfo = new PdfCosDictionary();
				// Writing to the same key again replaces the entry from an earlier run, and the
				// /Private value /BatesN is what RemoveBatesNumberPieceInfo matches.
				pieceInfo["/MIVOZAPDF:BatesNumber"] = gimpPieceInfo;

				gimpPieceInfo["/LastModified"] = new PdfCosString(ProjectTable.FormatPdfDate(DateTime.Now));
				gimpPieceInfo["/Private"] = new PdfCosName("/BatesN");
				gimpPieceInfo["/DocSettings"] = new PdfCosString(settings);
			}
		}

		/// <summary>
		/// Reads a Bates number from a PdfPage.
		/// </summary>
		/// <param name="page">The PdfPage with the Bates number.</param>
		/// <returns>The Bates number found on the page, or an empty string if the Bates number was not found.</returns>
		public static string ReadBatesNumber(PdfPage page)
		{
			string batesNumber = "";
			
			// Only a /Contents array is searched; if /Contents is not an array, the method returns
			// the empty string.
			PdfCosArray contentStreamArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			
			if (contentStreamArray != null)
			{
				BatesNumberContentParser parser = new BatesNumberContentParser();
				parser.Context = page.ContentStreamContainer;

				for (int i = 0; i < contentStreamArray.Length; i++)
				{
					PdfCosStream contentStream = contentStreamArray[i] as PdfCosStream;
					if (contentStream != null)
					{
						// The raw stream's position is saved before parsing and restored
						// afterwards, so later reads of the stream start where they did before.
						long position = contentStream.InternalStream.Position;
						parser.ParseContent(contentStream.DecodedStream, false, false);
						contentStream.InternalStream.Position = position;
					}
				}

				// One parser covers every stream in the array, and it is finished only once, after
				// the last stream, so the streams are treated as one sequence.
				parser.HandleEndParsing();

				if (parser.BatesNumbers.Count > 0)
				{
					// When several numbers were collected, the last one wins; for example, "A1"
					// then "A2" returns "A2".
					batesNumber = parser.BatesNumbers[parser.BatesNumbers.Count - 1];
				}
			}

			return batesNumber;
		}

		/// <summary>
		/// Removes a Bates number from a PdfPage.
		/// </summary>
		/// <param name="page">The PdfPage containing the Bates number.</param>
		public static void RemoveBatesNumber(PdfPage page)
		{
			RemoveBatesNumberContent(page);
			// Content is cleaned first, then PieceInfo; each call starts with a fresh visited set.
			RemoveBatesNumberPieceInfo(page.CosDictionary, new HashSet<PdfCosDictionary>());
		}

		private static void RemoveBatesNumberContent(PdfPage page)
		{
			PdfCosArray contentStreamArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

			if (contentStreamArray != null)
			{
				BatesNumberContentParser parser = new BatesNumberContentParser();
				parser.Context = page.ContentStreamContainer;
				parser.RemoveContent = true;

				// Consecutive streams whose ListConnection is false are gathered here and replaced
				// by one FlateDecode stream, while a stream whose ListConnection is true is parsed
				// on its own. For example, with [s0 false, s1 false, s2 true], s0 and s1 are
				// merged and put at index 0. Index then resets to 0 and increments to 1, which is
				// s2 again, now parsed alone because the buffer is empty.
				PdfBlockStream pendingContent = new PdfBlockStream();

				int index = 0;
				int previousIndex = -1;
				int previousCount = 0;

				do
				{
					PdfCosStream contentStream = contentStreamArray[index] as PdfCosStream;
					if (contentStream != null)
					{
						if (!contentStream.ListConnection)
						{
							if (previousIndex == -1)
							{
								previousIndex = index;
							}
							contentStream.DecodedStream.WriteTo(pendingContent);
							previousCount++;
						}
						else
						{										
							if (pendingContent.Position > 0)
							{
								pendingContent.Position = 0;
								parser.OutputStream = new PdfBlockStream();						
								parser.ParseContent(pendingContent, true, true);
								parser.OutputStream.Position = 0;

								contentStream = new PdfCosStream();
								contentStream[PdfNames.Filter] = PdfNames.FlateDecode;
								contentStream.InternalStream = LineType.FlateEncode(parser.OutputStream);
										
								// All the buffered streams are removed at the run's first index,
								// and the merged stream is inserted there, so later entries shift
								// down to follow it.
								for (; previousCount > 0; previousCount--)
								{
									contentStreamArray.RemoveAt(previousIndex);
								}
								contentStreamArray.Insert(previousIndex, contentStream);

								index = previousIndex;
								previousIndex = -1;
								pendingContent.SetLength(0);						
							}
							else
							{
								parser.OutputStream = new PdfBlockStream();						
								parser.ParseContent(contentStream.DecodedStream, true, true);
								parser.OutputStream.Position = 0;
								// A stream that had a /Filter is re-encoded with Flate, while one
								// without a filter takes the parser's output as is.
								if (contentStream[PdfNames.Filter] != null)
								{
									contentStream.InternalStream = LineType.FlateEncode(parser.OutputStream);
								}
								else
								{
									contentStream.InternalStream = parser.OutputStream;
									parser.OutputStream.Position = parser.OutputStream.Length; // the page graphics go on writing at its end
									parser.OutputStream.WriteByte((byte)'\n');
								}						
							}
						}
					}

					index++;
				}
				while (index < contentStreamArray.Length);

				// A run of buffered streams at the end of the array has no following stream to
				// trigger the merge, so it is merged here in the same way.
				if (pendingContent.Position > 0)
				{
					pendingContent.Position = 0;
					parser.OutputStream = new PdfBlockStream();
					parser.ParseContent(pendingContent, true, true);
					parser.OutputStream.Position = 0;

					PdfCosStream pendingStream = new PdfCosStream();
					pendingStream[PdfNames.Filter] = PdfNames.FlateDecode;
					pendingStream.InternalStream = LineType.FlateEncode(parser.OutputStream);

					for (; previousCount > 0; previousCount--)
					{
						contentStreamArray.RemoveAt(previousIndex);
					}
					contentStreamArray.Insert(previousIndex, pendingStream);

					previousIndex = -1;
					pendingContent.SetLength(0);
				}
			}
		}

        private static void RemoveBatesNumberPieceInfo(PdfCosDictionary dictionary, HashSet<PdfCosDictionary> visited)
        {
            // The visited set ends recursion when form XObjects are shared or refer back to each
            // other.
            if (!visited.Add(dictionary))
            {
                return;
            }

            PdfCosDictionary props = dictionary[PdfNames.PieceInfo] as PdfCosDictionary;

            if (props != null)
            {
                foreach (var key in props.Keys)
                {
                    PdfCosDictionary gimpProps = props[key] as PdfCosDictionary;
                    if (gimpProps != null)
                    {
                        // Only entries whose /Private is /BatesN are set to null, whatever key
                        // they sit under, and all other PieceInfo entries are left in place.
                        if (gimpProps.GetKeyValueAsString("/Private", "") == "/BatesN")
                        {
                            props[key] = null;
                        }
                    }
                }
            }

            PdfCosDictionary resources = dictionary[PdfNames.Resources] as PdfCosDictionary;

            if (resources != null)
            {
                PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                if (xObjects != null)
                {
                    foreach (var key in xObjects.Keys)
                    {
                        PdfCosDictionary obj = xObjects[key] as PdfCosDictionary;
                        // Only form XObjects are searched, since they can carry their own
                        // PieceInfo and Resources with further nested forms.
                        if (obj != null && obj.GetKeyValueAsString("/Subtype", "") == "/Form")
                        {
                            RemoveBatesNumberPieceInfo(obj, visited);
                        }
                    }
                }
            }
        }
	}
}
