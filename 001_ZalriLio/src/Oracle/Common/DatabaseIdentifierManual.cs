using System.Xml;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// A database given by host and instance (or read from a snapshot of one). Written on the snapshot's root
	/// as identifier="instance" host="host".
	/// </summary>
	public sealed class DatabaseIdentifierManual : IDatabaseIdentifier
	{
		/// <summary>
		/// Stands for a snapshot whose identifier could not be read.
		/// </summary>
		public static readonly DatabaseIdentifierManual Unknown = new DatabaseIdentifierManual("unknown", "unknown", true);

		public DatabaseIdentifierManual(string host, string instance, bool isSnapshot)
		{
			Host = host;
			Instance = instance;
			IsSnapshot = isSnapshot;
		}

		public string Host { get; }

		public string Instance { get; }

		public string FilePathString => Host + "/" + Instance;

		public bool IsSnapshot { get; }

		public void Serialize(XmlWriter writer)
		{
			writer.WriteAttributeString("identifier", Instance);
			writer.WriteAttributeString("host", Host);
		}

		public override string ToString() => FilePathString;
	}
}
