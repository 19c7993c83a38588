/*
 * Holds a formatted content's wrapped lines in order; Height adds up the line heights with no
 * paragraph or line spacing added.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.NetStandard
{
	internal class GroupSerializer : Collection<StoreContext>
	{
		internal GroupSerializer()
		{
		}

		internal double Height
		{
			get
			{
				double height = 0;
				for (int blockIndex = 0; blockIndex < this.Count; ++blockIndex)
				{
					height += this[blockIndex].Height;
				}

				return height;
			}
		}
	}
}
