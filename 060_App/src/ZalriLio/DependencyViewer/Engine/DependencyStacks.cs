/*
 * Holds, for each object id, a list of distinct dotted dependency paths, and converts it to and
 * from XML. One constructor builds the lists from stacks of name parts. The other reads the layout
 * that WriteXml produces: a DependencyStacks root containing Stack elements, each with a
 * SysObjectsID element followed by Dependency elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ZalriLio.DependencyViewer.Engine;
using Compression;
namespace ZalriLio.DependencyViewer.Engine
{
	internal class DependencyStacks : IXmlExportable
	{
		private const string RootElement = "DependencyStacks";
		private const string StackElement = "Stack";
		private const string SysObjectsIdElement = "SysObjectsID";
		private const string DependencyElement = "Dependency";
		/// <summary>
		/// The field is typed as the non-generic IDictionary, so the indexer returns null for an
		/// absent id instead of throwing.
		/// </summary>
		private readonly IDictionary stacksById = new Dictionary<int, IList<string>>();
		internal DependencyStacks(IDictionary<int, Stack<string[]>> stacks)
		{
			if (stacks != null) {
				foreach (int sysObjectId in stacks.Keys) {
					Stack<string[]> stack = stacks[sysObjectId];
					if (stack != null) {
						IList<string> list = new List<string>();
						Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
						// A Stack enumerates from the most recently pushed entry, and the
						// dictionary keeps only the first occurrence of each formatted text, so
						// the list follows that order with duplicates dropped.
						foreach (string[] array in stack) {
							string text = DependencyStacks.FormatStackEntry(array);
							if (!dictionary.ContainsKey(text)) {
								dictionary.Add(text, true);
								list.Add(text);
							}
						}
						// Ids whose stacks yield no entries get no key at all.
						if (list.Count > 0) {
							this.stacksById.Add(sysObjectId, list);
						}
					}
				}
			}
		}
		internal DependencyStacks(XmlReader reader)
		{
			// An empty root element has no separate end tag, so its emptiness is recorded before
			// ReadStartElement consumes it, and the final ReadEndElement is then skipped.
			bool isEmptyElement = reader.IsEmptyElement;
			reader.ReadStartElement("DependencyStacks");
			if (!isEmptyElement) {
				bool atEnd = false;
				while (!atEnd) {
					switch (reader.NodeType) {
						case XmlNodeType.EndElement:
							atEnd = true;
							break;
						case XmlNodeType.Element:
						{
							reader.ReadStartElement("Stack");
							IList list = new List<string>();
							// int.Parse throws on a non-numeric id, and Add throws if the same id
							// appears twice.
							int key = int.Parse(reader.ReadElementString("SysObjectsID"));
							bool atStackEnd = false;
							while (!atStackEnd) {
								switch (reader.NodeType) {
									case XmlNodeType.Element:
										list.Add(reader.ReadElementString("Dependency"));
										break;
									case XmlNodeType.EndElement:
										atStackEnd = true;
										break;
								}
							}
							this.stacksById.Add(key, list);
							reader.ReadEndElement();
							break;
						}
					}
				}
				reader.ReadEndElement();
			}
		}
		public ICollection Keys
		{
			get
			{
				return this.stacksById.Keys;
			}
		}
		public IList this[int sysObjectId]
		{
			get
			{
				return this.stacksById[sysObjectId] as IList;
			}
		}
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("DependencyStacks");
			foreach (int num in this.Keys) {
				writer.WriteStartElement("Stack");
				writer.WriteElementString("SysObjectsID", num.ToString());
				IList list = this[num];
				if (list != null) {
					foreach (string text in list) {
						writer.WriteElementString("Dependency", text);
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		public string ToText()
		{
			return KeyFormatter.SerializeToString(this);
		}
		/// <summary>
		/// Joins the parts in reverse order with dots, skipping null or empty parts and putting
		/// brackets around any part that already contains a dot; for example, { "b", "a.x" }
		/// becomes "[a.x].b".
		/// </summary>
		private static string FormatStackEntry(string[] parts)
		{
			StringBuilder stringBuilder = new StringBuilder();
			bool flag = false;
			for (int i = parts.Length - 1; i >= 0; i--) {
				string text = parts[i];
				if (flag) {
					stringBuilder.Append('.');
				}
				if (!string.IsNullOrEmpty(text)) {
					if (text.Contains(".")) {
						text = "[" + text + "]";
					}
					stringBuilder.Append(text);
					flag = true;
				}
			}
			return stringBuilder.ToString();
		}
	}
}
