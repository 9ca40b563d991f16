using System.Xml;

namespace App.Dependencies
{
	/// <summary>
	/// The export members of DependencyProxy, in no file: like DatabaseObjectProxy, it writes the item
	/// it wraps (a dependency or an object, both exportable).
	/// </summary>
	internal partial class DependencyProxy
	{
		public string ToText()
		{
			return ((global::Compression.IXmlExportable)real).ToText();
		}

		public void WriteXml(XmlWriter writer)
		{
			((global::Compression.IXmlExportable)real).WriteXml(writer);
		}
	}
}
