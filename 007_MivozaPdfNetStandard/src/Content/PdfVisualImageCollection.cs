using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
  /// <summary>
  /// Represents collection of Images.
  /// </summary>
  /// <remarks>Refer to <see cref="PdfVisualImage"/> which represents an image.</remarks>
  public class PdfVisualImageCollection : ReadOnlyCollection<PdfVisualImage>
  {
    /// <exclude />
    internal PdfVisualImageCollection(IList<PdfVisualImage> list)
        : base(list)
    {
    }
  }
}
