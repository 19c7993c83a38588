namespace Mivoza.Pdf.NetStandard
{
	internal partial class ViewDesigner
	{
		/// <summary>
		/// Decoding state kept by the decoder between rows; the decoder names it by type only.
		/// </summary>
		internal class NetworkSite
		{
		}
	}
}
