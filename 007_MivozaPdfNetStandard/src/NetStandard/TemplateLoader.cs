/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units, returning 0 for null.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal sealed class TemplateLoader
	{
		// FNV-1a (Fowler-Noll-Vo) hash
		internal static uint Fnv1aHash(string item)
		{
			uint hash = default(uint);

			if (item != null)
			{
				hash = 2166136261;

				for (int i = 0; i < item.Length; i++)
				{
					hash = ((uint)item[i] ^ hash) * 16777619;
				}
			}

			return hash;
		}
	}
}
