/*
 * Reads an XML stream into a flat list of named field entries plus an optional href string.
 * StoreScope.Load loads the stream into an XmlDocument and hands it to ClientInfo.
 * ClientInfo.Parse reads the href attribute of the root's "f" child and the child elements of its
 * "fields" child. ReadFields builds a tree of IconInfo records from nested "field" elements, and
 * FlattenFields turns that tree into one list whose names are dot-joined paths. StoreScope then
 * keeps the resulting Fields and Href.
 */
using System;
using System.IO;

using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	#region IconInfo

	internal class IconInfo
	{			
		#region Construct

		/// <summary>
		/// The key becomes Name; values is left null for single-value or group records and set only
		/// when a field has several "value" elements.
		/// </summary>
		internal IconInfo(string key, string value, string[] values)
		{
			this.key = key;
			this.value = value;
			this.values = values;
		}

		#endregion
		
		#region Members

		private string key;

		internal string Name
		{
			get
			{
				return key;
			}

			set
			{
				key = value;
			}		
		}

		private string value;

		internal string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}		
		}

		private string[] values;

		internal string[] Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}		
		}

		/// <summary>
		/// Holds nested records when the source element has "field" children; FlattenField treats a
		/// non-empty Children list as a group and not as a leaf.
		/// </summary>
		private AddinSettings children;

		internal AddinSettings Children
		{
			get
			{
				return children;
			}
			set
			{
				children = value;
			}		
		}
		
		#endregion
	}

	#endregion

	internal sealed class AddinSettings : System.Collections.Generic.List<IconInfo>
	{
		/// <summary>
		/// The argument is not stored, and every caller here passes null.
		/// </summary>
		internal AddinSettings(StoreScope old)
		{			
		}
	}

	internal class StoreScope
    {
		#region Constructors

		internal StoreScope()
		{			
			name = "";
		}

		internal StoreScope(Stream stream)
		{			
			name = "";

			Load(stream);
		}

		#endregion End Contructors

		#region Parse Process

		internal static StoreScope Parse(Stream stream)
		{
			return Parse("", stream);
		}

		/// <summary>
		/// The key only decides whether the stream is disposed in the finally block; the
		/// one-argument overload passes "", so its stream is disposed even when Load throws.
		/// </summary>
		internal static StoreScope Parse(string key, Stream stream)
		{
			StoreScope result = new StoreScope();
			
			try
			{
				result.Load(stream);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (key != null)
				{				
					stream.Dispose();				
				}
			}

			return result;
		}

		#endregion End Parse
		#region Update Process

		public void JoinQueue()
		{
			SplitNetwork(true);
		}

		protected void SplitNetwork(bool overwrite)
		{
			if (!updated)
			{
				if (name != "")
				{
					updated = true;
				}
			}
		}			

		#endregion End Update
		#region Properties

		/// <summary>
		/// Fields stays null when the document has no "fields" element, and Href stays null when
		/// there is no "f" element or it lacks an href attribute.
		/// </summary>
		protected void Load(Stream stream)
		{				
			Mivoza.Pdf.Core.Xml.XmlDocument xmlDoc = new Mivoza.Pdf.Core.Xml.XmlDocument();

			xmlDoc.Load(stream);

			ClientInfo xmlInternalDoc = new ClientInfo(xmlDoc);

			xmlInternalDoc.Parse();

			fieldList = xmlInternalDoc.Fields;
			href = xmlInternalDoc.Href;
		}

		private string name;

		internal string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}		
		}

		private string href;

		internal string Href
		{
			get
			{
				return href;
			}
		}

		private AddinSettings fieldList;

		internal AddinSettings Fields
		{
			get
			{
				return fieldList;
			}
		}

		private bool updated = true;

		#endregion End
	}

	#region ClientInfo

	internal class ClientInfo
	{
		#region Construct

		internal ClientInfo(Mivoza.Pdf.Core.Xml.XmlDocument doc)
		{	
			this.document = doc;
		}

		#endregion

		#region Parse

		internal void Parse()
		{
			Mivoza.Pdf.Core.Xml.XmlNode root = document.Root;

			Mivoza.Pdf.Core.Xml.XmlNode f = root.SelectSingleNode("f");

			Mivoza.Pdf.Core.Xml.XmlName nameHref = new Mivoza.Pdf.Core.Xml.XmlName("href");

			if (f != null)
			{
				// The attribute is looked up by XmlName and trimmed before it is stored.
				if (f.Attributes[nameHref] != null)
				{					
					href = f.Attributes[nameHref].Trim();					
				}
			}

			Mivoza.Pdf.Core.Xml.XmlNode fields = root.SelectSingleNode("fields");

			if (fields != null)
			{
				fieldList = ParseFields(fields.ChildNodes);
			}
		}			

		#endregion

		#region Properties		

		private Mivoza.Pdf.Core.Xml.XmlDocument document;

		private AddinSettings fieldList;

		internal AddinSettings Fields
		{
			get
			{
				return fieldList;
			}
		}
		
		private string href;

		internal string Href
		{
			get
			{
				return href;
			}
		}

		#endregion
			
		#region Process
			
		/// <summary>
		/// Runs two passes: it first builds the nested tree, then replaces it with a flat list of
		/// leaf records.
		/// </summary>
		private AddinSettings ParseFields(System.Collections.Generic.List<Mivoza.Pdf.Core.Xml.XmlNode> root)
		{				
			AddinSettings result = ReadFields(root);

			result = FlattenFields(result);			

			return result;
		}

		private AddinSettings ReadFields(System.Collections.Generic.List<Mivoza.Pdf.Core.Xml.XmlNode> nodes)
		{
			AddinSettings result = new AddinSettings(null);

			Mivoza.Pdf.Core.Xml.XmlName nameName = new Mivoza.Pdf.Core.Xml.XmlName("name");

			for (int i = 0; i < nodes.Count; i++)
			{	
				string key = "";

				string value = "";				
				
				Mivoza.Pdf.Core.Xml.XmlNode n = nodes[i];
				
				if (n.Attributes[nameName] != null)
				{
					key = n.Attributes[nameName].Trim();					
				}

				// A node with a missing or all-space name attribute is dropped together with its
				// whole subtree.
				if (key.Length > 0)
				{
					IconInfo record = new IconInfo(key, value, null);

					result.Add(record);

					System.Collections.Generic.List<Mivoza.Pdf.Core.Xml.XmlNode> states = n.SelectNodes("field");
					
					// An element with "field" children is treated as a group, and its own "value"
					// elements are not read.
					if (states.Count > 0)
					{
						record.Children = ReadFields(states);
					}
					else
					{
						System.Collections.Generic.List<Mivoza.Pdf.Core.Xml.XmlNode> stats = n.SelectNodes("value");

						if (stats.Count > 0)
						{
							// For example, a single value "a" sets Value to "a" and leaves Values
							// null, while values "a" and "b" set Values to ["a","b"] and leave
							// Value as "".
							if (stats.Count > 1)
							{
								string[] stateValues = new string[stats.Count];

								for (int j = 0; j < stats.Count; j++)
								{
									stateValues[j] = stats[j].Content;
								}

								record.Values = stateValues;
							}
							else
							{
								record.Value = stats[0].Content;
							}
						}
					}					
				}
			}

			return result;
		}

		private AddinSettings FlattenFields(AddinSettings list)
		{
			AddinSettings result = new AddinSettings(null);

			for (int i = 0; i < list.Count; i++)
			{
				FlattenField(result, list[i].Name, list[i]);
			}

			return result;
		}
		/// <summary>
		/// Walks the tree depth-first and extends the path at each level. For example, group "a"
		/// with child "b" holding value "1" yields one entry named "a.b" with Value "1". A group
		/// whose children were all dropped has an empty Children list, so it becomes a leaf with
		/// Value "".
		/// </summary>
		private void FlattenField(AddinSettings list, string path, IconInfo record)
		{
			if (record.Children != null)
			{
				if (record.Children.Count > 0)
				{								
					for (int i = 0; i < record.Children.Count; i++)
					{							
						FlattenField(list, path + "." + record.Children[i].Name, record.Children[i]);
					}

					return;
				}
			}
			
			// The copy carries no Children, which keeps the result flat.
			IconInfo expanded = new IconInfo(path, record.Value, record.Values);
			
			list.Add(expanded);
		}
		#endregion
	}

	#endregion
}
