using System.Xml;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// A scripts folder (or a snapshot read from one). Written on the snapshot's root as scriptsFolder="path".
	/// </summary>
	public sealed class DatabaseIdentifierScriptsFolder : IDatabaseIdentifier
	{
		public DatabaseIdentifierScriptsFolder(string path, bool isSnapshot)
		{
			Path = path;
			IsSnapshot = isSnapshot;
		}

		public string Path { get; }

		public string FilePathString => Path;

		public bool IsSnapshot { get; }

		public void Serialize(XmlWriter writer)
		{
			writer.WriteAttributeString("scriptsFolder", Path);
		}

		public override string ToString() => Path;
	}
}
