namespace Mivoza.Pdf.NetStandard
{
    // The three types below appear only in the signatures of the wavelet-codec interfaces FileInfo, NodeAttribute
    // and their siblings in Mivoza.Pdf.NetStandard.dll.cs, which nothing in the library implements or calls.
    // No member of them is used anywhere, so they carry none.

    /// <summary>
    /// Tile or code-block coordinates passed through the codec interfaces.
    /// </summary>
    internal class ResourceSet
    {
    }

    /// <summary>
    /// Subband description returned by the codec interfaces for a tile and component.
    /// </summary>
    internal class ImageContext
    {
    }

    /// <summary>
    /// Block of component samples passed through the codec interfaces.
    /// </summary>
    internal class ToolbarStack
    {
    }
}
