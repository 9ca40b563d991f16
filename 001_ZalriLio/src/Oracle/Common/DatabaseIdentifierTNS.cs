using System.Xml;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// A database reached through a TNS alias (or read from a snapshot of one). Written on the snapshot's root
	/// as identifier="alias"; two such identifiers are equal when their aliases are.
	/// </summary>
	public sealed class DatabaseIdentifierTNS : IDatabaseIdentifier
	{
		public DatabaseIdentifierTNS(string identifier, bool isSnapshot)
		{
			Identifier = identifier;
			IsSnapshot = isSnapshot;
		}

		public string Identifier { get; }

		public string FilePathString => Identifier;

		public bool IsSnapshot { get; }

		public void Serialize(XmlWriter writer)
		{
			writer.WriteAttributeString("identifier", Identifier);
		}

		public override bool Equals(object obj) => obj is DatabaseIdentifierTNS other && string.Equals(Identifier, other.Identifier, System.StringComparison.OrdinalIgnoreCase);

		public override int GetHashCode() => Identifier == null ? 0 : Identifier.ToUpperInvariant().GetHashCode();

		public override string ToString() => Identifier;
	}
}
