/*
 * Walks a page or form content stream and tracks the graphics state stack and CTM. It collects one
 * PdfVisualImage for each image XObject drawn and for each inline BI/EI image. Form XObjects are
 * scanned by a child scanner that starts from the current state, with the form matrix applied. The
 * child's images are appended where the form is drawn, so the list follows drawing order. The set
 * of forms being parsed is shared down the recursion, so a form that is already open is not
 * entered again. IncludeInlineImages decides whether pixel data is decoded or only metadata is
 * recorded.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
  internal class PdfImageResourceScanner : PdfContentParser
  {
    bool includeInlineImages;
    List<PdfVisualImage> _images;
    /// <summary>
    /// Forms whose content is currently being parsed. Child scanners receive this same instance.
    /// </summary>
    HashSet<PdfCosStream> _activeForms = new HashSet<PdfCosStream>();

    internal PdfImageResourceScanner()
    {
      _images = new List<PdfVisualImage>();
    }

    internal PdfImageResourceScanner(PdfGraphicsState graphicsState)
      : base(graphicsState)
    {
      _images = new List<PdfVisualImage>();
    }
    
    internal bool IncludeInlineImages 
    { 
      get
      {
        return includeInlineImages;
      }
      set
      {
        includeInlineImages = value;
      }
    }
    
    internal List<PdfVisualImage> Images 
    { 
      get
      {
        return _images;
      }
    }

    public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
    {
      if (op == PdfContentStreamOperatorType.SaveGraphicsState)
      {
        // Pushes a copy of the top state so that a later cm changes only the copy and Q restores
        // the caller's CTM.
        PdfGraphicsState state = base.graphicsState.Peek();                
        base.graphicsState.Push(new PdfGraphicsState(state));                
      }
      else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
      {
        PdfGraphicsState graphicsState = base.graphicsState.Pop();
      }
      else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
      {
        // The six matrix values are read from operand indices 1 through 6.
        PdfMatrix m = new PdfMatrix(doubleOperands[1], 
                                        doubleOperands[2], 
                                        doubleOperands[3],
                                        doubleOperands[4],
                                        doubleOperands[5],
                                        doubleOperands[6]);
        base.graphicsState.Peek().CTM.Multiply(m);
      }
      else if (op == PdfContentStreamOperatorType.DisplayXObject)
      {
        PdfCosName id = objectOperands[0] as PdfCosName;
        PdfCosStream xobject = FindXObjectInResources(base.context as PdfCosDictionary, id);
        if (xobject != null)
        {
          PdfGraphicsState state = base.graphicsState.Peek();

          string subType = xobject.GetKeyValueAsString("/Subtype", "");
          if (subType == "/Image")
          {
            PdfVisualImage image = null;

            // When decoding is off, only the bit depth, colour space, mask flag and dictionary are
            // recorded, and ImageStream stays null, so Save on such an image throws.
            if (includeInlineImages)
            {
              image = PdfImageDecoder.Decode(xobject, false, true, null);
            }
            else
            {
              image = new PdfVisualImage();
              image.BitsPerComponent = xobject.GetKeyValueAsInt(PdfNames.BitsPerComponent, 0);

              PdfCosObject colorSpaceCosObject = xobject[PdfNames.ColorSpace];
              if (colorSpaceCosObject != null)
              {
                image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceCosObject);
              }
              image.IsImageMask = xobject.GetKeyValueAsBool(PdfNames.ImageMask, false);
              image.Dictionary = xobject;
            }

            image.ImageID = id.Value;
            // Image space maps to the unit square, so transforming its corners by the CTM gives
            // the image's placement on the page.
            PdfPoint[] imageCorners = new PdfPoint[] 
            { 
              new PdfPoint(0,0), 
              new PdfPoint(1,0), 
              new PdfPoint(1,1), 
              new PdfPoint(0,1) 
            };
            state.CTM.TransformPoints(imageCorners);
            image.ImageCorners = imageCorners;

            image.Width = xobject.GetKeyValueAsInt("/Width", 0);
            image.Height = xobject.GetKeyValueAsInt("/Height", 0);

            // Resolution is pixels per 72 units. For example, 400 pixels over a display width of
            // 200 gives 144.
            if (image.DisplayWidth != 0)
              image.DpiX = image.Width * 72.0 / image.DisplayWidth;

            if (image.DisplayHeight != 0)
              image.DpiY = image.Height * 72.0 / image.DisplayHeight;

            _images.Add(image);
          }
          else if (subType == "/Form" && _activeForms.Add(xobject))
          {
            PdfCosArray matrix = xobject[PdfNames.Matrix] as PdfCosArray;
            if (matrix != null)
            {
              PdfMatrix m = new PdfMatrix(matrix.ToDoubleArray());
              // The form matrix is applied to a copy, so the caller's state on the stack is left
              // unchanged.
              state = new PdfGraphicsState(state);
              state.CTM.Multiply(m);
            }

            PdfImageResourceScanner contentParser = new PdfImageResourceScanner(state);
            // The form's /Parent is set to the current context only while the child parses and is
            // cleared afterwards.
            xobject[PdfNames.Parent] = context as PdfCosDictionary;
            
            contentParser.Context = xobject;
            contentParser.IncludeInlineImages = includeInlineImages;
            contentParser._activeForms = _activeForms;
            contentParser.ParseContent(xobject.DecodedStream, false, true);
            xobject[PdfNames.Parent] = null;
            // The form leaves the active set, so drawing the same form again later is scanned
            // again.
            _activeForms.Remove(xobject);

            for (int i = 0; i < contentParser._images.Count; i++)
            {
              _images.Add(contentParser._images[i]);
            }
          }          
        }
      }
      else if (op == PdfContentStreamOperatorType.BeginImage)
      {
        // beging image operator block - BI - EI
        PdfCosDictionary imageDict = uriHandle.ParseDictionary(workBuffer, 0, 0);

        PdfVisualImage image = new PdfVisualImage();
        // Inline images have no resource name.
        image.ImageID = null;

        PdfPoint[] imageCorners = new PdfPoint[] 
        { 
          new PdfPoint(0,0), 
          new PdfPoint(1,0), 
          new PdfPoint(1,1), 
          new PdfPoint(0,1) 
        };
        base.graphicsState.Peek().CTM.TransformPoints(imageCorners);
        image.ImageCorners = imageCorners;

        // Inline dictionaries may use the abbreviated keys /W, /H, /CS and /BPC, which are tried
        // when the full key yields nothing.
        image.Width = imageDict.GetKeyValueAsInt("/Width", 0);
        if (image.Width == 0)
        {
          image.Width = imageDict.GetKeyValueAsInt("/W", 0);
        }

        image.Height = imageDict.GetKeyValueAsInt("/Height", 0);
        if (image.Height == 0)
        {
          image.Height = imageDict.GetKeyValueAsInt("/H", 0);
        }

        if (image.DisplayWidth != 0)
          image.DpiX = image.Width * 72.0 / image.DisplayWidth;

        if (image.DisplayHeight != 0)
          image.DpiY = image.Height * 72.0 / image.DisplayHeight;
        
        // Consumes the byte that follows the dictionary, and also the LF of a CR LF pair, so that
        // HandleInlineImage starts at the image data.
        if (uriHandle.Stream.ReadByte() == '\r' && uriHandle.Stream.Peek() == '\n')
        {
          int p = uriHandle.Stream.ReadByte();
        }

        // A null result means no decoded data. The colour space and bit depth are then taken from
        // the inline dictionary itself.
        PdfVisualImage inlineImage = HandleInlineImage(new PdfContentStreamContainer(context as PdfCosDictionaryContainer), imageDict, includeInlineImages);
        if (inlineImage != null)
        {
          image.ImageStream = inlineImage.ImageStream;
          image.ColorSpace = inlineImage.ColorSpace;
          image.BitsPerComponent = inlineImage.BitsPerComponent;
        }
        else
        {
          PdfCosObject colorSpaceCosObject = imageDict[PdfNames.ColorSpace];
          if (colorSpaceCosObject == null)
          {
            colorSpaceCosObject = imageDict["/CS"];
          }
          if (colorSpaceCosObject != null)
          {
            image.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceCosObject);
          }

          image.BitsPerComponent = imageDict.GetKeyValueAsInt(PdfNames.BitsPerComponent, 0);
          if (image.BitsPerComponent == 0)
          {
            image.BitsPerComponent = imageDict.GetKeyValueAsInt("/BPC", 0);
          }
        }

        _images.Add(image);
      }
    }
  }
}
