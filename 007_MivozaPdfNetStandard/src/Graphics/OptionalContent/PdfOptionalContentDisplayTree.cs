/*
 * Turns a PDF optional content order array into a tree of group and label nodes, and writes the
 * tree back out through its node collection.
 */
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents optional content display tree.
	/// </summary>
	public class PdfOptionalContentDisplayTree
	{
		private PdfOptionalContentDisplayTreeNodeCollection _nodes;

		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentDisplayTree"/> class.
		/// </summary>
		public PdfOptionalContentDisplayTree()
		{
			_nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		/// <summary>
		/// Entries are read in order: a dictionary that resolves to a group adds a group node, a
		/// string adds a label node, and a nested array becomes the children of the latest node, so
		/// [A [B C] "L"] gives node A with children B and C, then node L.
		/// </summary>
		internal PdfOptionalContentDisplayTree(PdfCosArray modesArray, PdfOptionalContentGroupList groupKeywordsList)
			: this()
		{
			// Kept across iterations, so an array after an unresolved dictionary attaches to the
			// earlier node.
			PdfOptionalContentDisplayTreeNode groupNode = null;

			for (int i = 0; i < modesArray.Length; i ++)
			{
				PdfCosDictionaryContainer cosOCG = modesArray[i] as PdfCosDictionaryContainer;
				if (cosOCG != null)
				{
					PdfOptionalContentGroup ocg = groupKeywordsList.GetOptionalContentGroupForCosObject(cosOCG);
					if (ocg != null)
					{
						groupNode = new PdfOptionalContentDisplayTreeNode(ocg);
						_nodes.Add(groupNode);
					}
				}

				PdfCosString cosGroupLabel = modesArray[i] as PdfCosString;
				if (cosGroupLabel != null)
				{
					groupNode = new PdfOptionalContentDisplayTreeNode(cosGroupLabel.Value);
					_nodes.Add(groupNode);
				}

				PdfCosArray cosGroup = modesArray[i] as PdfCosArray;
				if (cosGroup != null)
				{
					if (groupNode != null)
					{
						groupNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(cosGroup, groupKeywordsList);
					}
					else
					{
						// With no earlier node, only the first node of the nested collection is
						// kept.
						PdfOptionalContentDisplayTreeNodeCollection nodeCollection = new PdfOptionalContentDisplayTreeNodeCollection(cosGroup, groupKeywordsList);
						if (nodeCollection.Count > 0)
						{
							_nodes.Add(nodeCollection[0]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets display tree nodes.
		/// </summary>
		public PdfOptionalContentDisplayTreeNodeCollection Nodes
		{
			get
			{
				return _nodes;
			}
		}

		internal PdfCosArray BuildDisplayTreeArray()
		{
			return _nodes.BuildDisplayTreeArray();
		}
	}
}
