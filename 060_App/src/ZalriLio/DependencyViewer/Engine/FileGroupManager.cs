/*
 * Holds file groups keyed by name, with a comparer chosen by the case sensitivity flag, and can
 * round-trip them through XML. The XML form is a FileGroupManager element holding CaseSensitive,
 * then Count, then that many file group elements. WriteXml writes exactly this order, and the
 * reader constructor consumes it. Adding by name or by object skips nulls and names already
 * present, and removing an unknown name does nothing.
 */
using System;
using System.Collections;
using System.Xml;
using Compression;
using Dependencies;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DependencyViewer.Engine;

internal class FileGroupManager : IEnumerable, IXmlExportable
{
	private const string ElementName = "FileGroupManager";

	private const string CaseSensitiveElement = "CaseSensitive";

	private const string CountElement = "Count";

	private Hashtable fileGroups;

	private bool isCaseSensitive;

	internal bool IsCaseSensitive
	{
		get
		{
			return isCaseSensitive;
		}
		private set
		{
			isCaseSensitive = value;
		}
	}

	public FileGroup2 this[string name] => fileGroups[name] as FileGroup2;

	internal int Count => fileGroups.Count;

	internal FileGroupManager(bool caseSensitive)
	{
		Initialize(caseSensitive);
	}

	internal FileGroupManager(XmlReader reader)
	{
		reader.ReadStartElement("FileGroupManager");
		// Initialize must run before the loop because it creates the table with the matching
		// comparer; bool.Parse accepts the True or False text that WriteXml writes.
		Initialize(bool.Parse(reader.ReadElementString("CaseSensitive")));
		int num = int.Parse(reader.ReadElementString("Count"));
		for (int i = 0; i < num; i++)
		{
			FileGroup2 fileGroup = new FileGroup2(reader);
			// Add throws if two elements carry the same name under the table's comparer.
			fileGroups.Add(fileGroup.Name, fileGroup);
		}
		reader.ReadEndElement();
	}

	public IEnumerator GetEnumerator()
	{
		return fileGroups.Values.GetEnumerator();
	}

	public void WriteXml(XmlWriter writer)
	{
		writer.WriteStartElement("FileGroupManager");
		writer.WriteElementString("CaseSensitive", IsCaseSensitive.ToString());
		ArrayList arrayList = new ArrayList(fileGroups.Values);
		// Sorting gives a repeatable element order in the output; Sort throws if FileGroup2 values
		// cannot be compared.
		arrayList.Sort();
		// The count comes from the copied list, so it always matches the number of elements
		// written after it.
		writer.WriteElementString("Count", arrayList.Count.ToString());
		foreach (object item in arrayList)
		{
			((IXmlExportable)item).WriteXml(writer);
		}
		writer.WriteEndElement();
	}

	public string ToText()
	{
		return KeyFormatter.SerializeToString(this);
	}

	public void AddByName(string name)
	{
		if (name != null && !fileGroups.Contains(name))
		{
			fileGroups.Add(name, new FileGroup2(name, IsCaseSensitive));
		}
	}

	public void AddFileGroups(FileGroups sourceFileGroups)
	{
		if (sourceFileGroups == null)
		{
			return;
		}
		foreach (string item in sourceFileGroups)
		{
			AddByName(item);
		}
	}

	public bool Contains(string name)
	{
		return fileGroups.Contains(name);
	}

	public bool Contains(FileGroup2 fileGroup)
	{
		return Contains(fileGroup.Name);
	}

	internal void AddFileGroup(FileGroup2 fileGroup)
	{
		if (fileGroup != null && !fileGroups.Contains(fileGroup.Name))
		{
			fileGroups.Add(fileGroup.Name, fileGroup);
		}
	}

	internal void RemoveByName(string name)
	{
		if (fileGroups.Contains(name))
		{
			fileGroups.Remove(name);
		}
	}

	internal void RemoveFileGroup(FileGroup2 fileGroup)
	{
		RemoveByName(fileGroup.Name);
	}

	private void Initialize(bool caseSensitive)
	{
		IsCaseSensitive = caseSensitive;
		fileGroups = (IsCaseSensitive ? new Hashtable() : new Hashtable(StringComparer.InvariantCultureIgnoreCase));
	}
}
