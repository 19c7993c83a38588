namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using System;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents optional content display tree node.
	/// </summary>
	public class PdfOptionalContentDisplayTreeNode
	{
		private string _label;
		private PdfOptionalContentGroup _group;
		private PdfOptionalContentDisplayTreeNodeCollection _nodes;

		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentDisplayTreeNode"/>.
		/// </summary>
		/// <param name="group">Reference to optional content group.</param>
		public PdfOptionalContentDisplayTreeNode(PdfOptionalContentGroup group)
		{
			Group = group;
			_label = null;
			_nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentDisplayTreeNode"/>.
		/// </summary>
		/// <param name="label">Label of node.</param>
		public PdfOptionalContentDisplayTreeNode(string label)
		{
			Label = label;
			_group = null;
			_nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		/// <summary>
		/// Gets or sets label.
		/// </summary>
		public string Label
		{
			get
			{
				return _label;
			}
			set
			{
				// A node holds either a label or a group, never both. Setting one clears the
				// other.
				if (value == null)
				{
					throw new ArgumentNullException("Label");
				}
				_label = value;
				_group = null;
			}
		}

		/// <summary>
		/// Gets or sets optional content group.
		/// </summary>
		public PdfOptionalContentGroup Group
		{
			get
			{
				return _group;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Group");
				}
				_group = value;
				_label = null;
			}
		}

		/// <summary>
		/// Gets nodes collection..
		/// </summary>
		public PdfOptionalContentDisplayTreeNodeCollection Nodes
		{
			get
			{
				return _nodes;
			}
			internal set
			{
				_nodes = value;
			}
		}

		/// <summary>
		/// Returns entries for the caller to splice into its parent's array. A group gives [group]
		/// or [group [children]]. A label with children gives [[(label) child ...]]. A bare label
		/// gives [(label)].
		/// </summary>
		internal PdfCosArray BuildDisplayTreeArray()
		{
			PdfCosArray nodeArray = new PdfCosArray();

			if (_group != null)
			{
				nodeArray.Add(_group.CosObject);
				// An empty child array is left out so that no empty nesting is written.
				if (_nodes.Count > 0)
				{
					nodeArray.Add(_nodes.BuildDisplayTreeArray());
				}
			}
			else
			{
				if (_nodes.Count > 0)
				{
					PdfCosArray nodeGroupArray = new PdfCosArray();
					nodeGroupArray.Add(new PdfCosString(_label));

					PdfCosArray subNodeArray = _nodes.BuildDisplayTreeArray();
					for (int i = 0; i < subNodeArray.Length; i ++)
					{
						nodeGroupArray.Add(subNodeArray[i]);
					}

					nodeArray.Add(nodeGroupArray);
				}
				else
				{
					nodeArray.Add(new PdfCosString(_label));
				}
			}

			return nodeArray;
		}
	}
}
