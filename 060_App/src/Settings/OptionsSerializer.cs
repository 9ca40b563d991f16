using System.Globalization;
using System.IO;
using System.Xml;

namespace Settings
{
	/// <summary>
	/// Writes a project's DependencyOptions as one "DependencyOptions" element (into the project's
	/// XML and into the user's defaults file) and reads them back. Written for this build from its
	/// callers (Project2's WriteCustomXml, ReadCustomXml and its defaults file); the original class
	/// is in no file.
	/// </summary>
	internal static class OptionsSerializer
	{
		private const string ElementName = "DependencyOptions";

		/// <summary>
		/// The user's defaults: the options in the file when it exists, else the built-in defaults.
		/// </summary>
		public static DependencyOptions Load(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return new DependencyOptions();
			}
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			return Read(document);
		}

		public static void Write(DependencyOptions options, XmlWriter writer)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("UsedByChainLength", options.UsedByChainLength.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("UsesChainLength", options.UsesChainLength.ToString(CultureInfo.InvariantCulture));
			WriteFlag(writer, "AddExternalAndUnresolvedReferences", options.AddExternalAndUnresolvedReferences);
			WriteFlag(writer, "ShowConstraintsAsDependencies", options.ShowConstraintsAsDependencies);
			WriteFlag(writer, "HideFileGroupDependencies", options.HideFileGroupDependencies);
			WriteFlag(writer, "ShowColumnNames", options.ShowColumnNames);
			WriteFlag(writer, "ShowRelativeImportance", options.ShowRelativeImportance);
			WriteFlag(writer, "SavePasswords", options.SavePasswords);
			WriteFlag(writer, "HideProgressDialogs", options.HideProgressDialogs);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The options of the document's first DependencyOptions element; a value it doesn't hold
		/// (or a document without one) keeps its default.
		/// </summary>
		public static DependencyOptions Read(XmlDocument document)
		{
			DependencyOptions options = new DependencyOptions();
			XmlElement element = (XmlElement)document.GetElementsByTagName(ElementName)[0];
			if (element == null)
			{
				return options;
			}
			options.UsedByChainLength = ReadInt(element, "UsedByChainLength", options.UsedByChainLength);
			options.UsesChainLength = ReadInt(element, "UsesChainLength", options.UsesChainLength);
			options.AddExternalAndUnresolvedReferences = ReadFlag(element, "AddExternalAndUnresolvedReferences", options.AddExternalAndUnresolvedReferences);
			options.ShowConstraintsAsDependencies = ReadFlag(element, "ShowConstraintsAsDependencies", options.ShowConstraintsAsDependencies);
			options.HideFileGroupDependencies = ReadFlag(element, "HideFileGroupDependencies", options.HideFileGroupDependencies);
			options.ShowColumnNames = ReadFlag(element, "ShowColumnNames", options.ShowColumnNames);
			options.ShowRelativeImportance = ReadFlag(element, "ShowRelativeImportance", options.ShowRelativeImportance);
			options.SavePasswords = ReadFlag(element, "SavePasswords", options.SavePasswords);
			options.HideProgressDialogs = ReadFlag(element, "HideProgressDialogs", options.HideProgressDialogs);
			return options;
		}

		private static void WriteFlag(XmlWriter writer, string name, bool value)
		{
			writer.WriteAttributeString(name, XmlConvert.ToString(value));
		}

		private static int ReadInt(XmlElement element, string name, int defaultValue)
		{
			return element.HasAttribute(name) ? XmlConvert.ToInt32(element.GetAttribute(name)) : defaultValue;
		}

		private static bool ReadFlag(XmlElement element, string name, bool defaultValue)
		{
			return element.HasAttribute(name) ? XmlConvert.ToBoolean(element.GetAttribute(name)) : defaultValue;
		}
	}
}
