/*
 * Scans a PDF content stream through the base parser's operator callback and records whether
 * DeviceRGB, DeviceCMYK or DeviceGray colour is selected, either by name or by the operators that
 * imply each space. Form XObjects drawn with Do are scanned by a nested scanner, and its flags are
 * ORed into this one. A set of forms, shared by every nested scanner, stops a form that invokes
 * itself from recursing forever. Inline image data is skipped byte by byte so that it is not read
 * as operators. Each flag only ever turns on.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
    internal class DeviceColorSpaceScanner : PdfContentParser
    {
        private bool mUsesDeviceRgb;
        private bool mUsesDeviceCmyk;
        private bool mUsesDeviceGray;
        /// <summary>
        /// Holds only the forms on the current nesting chain, not every form visited, so a form
        /// drawn twice in sequence is scanned twice.
        /// </summary>
        private HashSet<PdfCosStream> mActiveForms = new HashSet<PdfCosStream>();

        internal DeviceColorSpaceScanner()
        {
        }

        internal bool UsesDeviceRgb
        {
            get { return mUsesDeviceRgb; }
        }

        internal bool UsesDeviceCmyk
        {
            get { return mUsesDeviceCmyk; }
        }

        internal bool UsesDeviceGray
        {
            get { return mUsesDeviceGray; }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName xobjectName = objectOperands[0] as PdfCosName;
                PdfCosStream xobject = FindXObjectInResources(context as PdfCosDictionary, xobjectName);
                if (xobject != null)
                {
                    string subtype = xobject.GetKeyValueAsString("/Subtype", "");
                    if (subtype == "/Form" && !this.mActiveForms.Contains(xobject))
                    {
                        DeviceColorSpaceScanner loader = new DeviceColorSpaceScanner();
                        // The nested scanner shares this same set by reference, so cycle detection
                        // spans the whole nesting depth.
                        loader.mActiveForms = this.mActiveForms;
                        this.mActiveForms.Add(xobject);
                        // The form gets the invoking context as its parent only while it is being
                        // parsed, and that parent entry is cleared afterwards.
                        xobject[PdfNames.Parent] = context as PdfCosDictionary;
                        loader.Context = xobject;
                        try
                        {
                            loader.ParseContent(xobject.DecodedStream, false, true);
                        }
                        finally
                        {
                            // Removing the form in finally keeps the set accurate even if parsing
                            // throws, so a later sibling Do of the same form is still scanned.
                            this.mActiveForms.Remove(xobject);
                        }
                        xobject[PdfNames.Parent] = null;
                        this.mUsesDeviceRgb = this.mUsesDeviceRgb || loader.UsesDeviceRgb;
                        this.mUsesDeviceCmyk = this.mUsesDeviceCmyk || loader.UsesDeviceCmyk;
                        this.mUsesDeviceGray = this.mUsesDeviceGray || loader.UsesDeviceGray;
                        return;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is parsed only to move past it; its entries are not
                // inspected.
                PdfCosDictionary imageDictionary = this.uriHandle.ParseDictionary(this.workBuffer, 0L, 0);
                int b = this.uriHandle.Stream.ReadByte();
                // A CR (13) directly followed by an LF (10) counts as a single end-of-line, so the
                // LF is consumed as well.
                if (b == 13)
                {
                    if (this.uriHandle.Stream.Peek() == 10)
                    {
                        b = this.uriHandle.Stream.ReadByte();
                    }
                }

                int ba = 0;
                // Reads up to an E (69) I (73) pair that has whitespace after it and, before it,
                // whitespace or '>' (62) or '~' (126), the ASCIIHex and ASCII85 end markers. For
                // example, the bytes "~> EI\n" stop here. Reaching end of stream (-1) ends the
                // loop silently.
                while (b != -1)
                {
                    if (b == 69)
                    {
                        b = this.uriHandle.Stream.ReadByte();
                        if (b == 73)
                        {
                            int ws = this.uriHandle.Stream.Peek();
                            if (StubType.IsWhiteSpace(ws))
                            {
                                if (StubType.IsWhiteSpace(ba) || ba == 62 || ba == 126)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    ba = b;
                    b = this.uriHandle.Stream.ReadByte();
                }
               
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                PdfCosName cosColorSpaceName = objectOperands[0] as PdfCosName;
                // The name is compared with its leading slash, so names such as /ICCBased or
                // resource names leave every flag unchanged.
                this.mUsesDeviceRgb = this.mUsesDeviceRgb || cosColorSpaceName.Value == "/DeviceRGB";
                this.mUsesDeviceCmyk = this.mUsesDeviceCmyk || cosColorSpaceName.Value == "/DeviceCMYK";
                this.mUsesDeviceGray = this.mUsesDeviceGray || cosColorSpaceName.Value == "/DeviceGray";
                
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfCosName cosColorSpaceName = objectOperands[0] as PdfCosName;
                this.mUsesDeviceRgb = this.mUsesDeviceRgb || cosColorSpaceName.Value == "/DeviceRGB";
                this.mUsesDeviceCmyk = this.mUsesDeviceCmyk || cosColorSpaceName.Value == "/DeviceCMYK";
                this.mUsesDeviceGray = this.mUsesDeviceGray || cosColorSpaceName.Value == "/DeviceGray";
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke || op == PdfContentStreamOperatorType.SetRgbFill)
            {
                // rg and RG set colour in DeviceRGB implicitly, with no cs or CS needed.
                this.mUsesDeviceRgb = true;
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke || op == PdfContentStreamOperatorType.SetCmykFill)
            {
                this.mUsesDeviceCmyk = true;
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke || op == PdfContentStreamOperatorType.SetGrayFill)
            {
                // g and G imply DeviceGray; other operators fall through and leave the flags as
                // they are.
                this.mUsesDeviceGray = true;
            }
        }      
    }
}
