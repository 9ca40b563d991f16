using System.Xml;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// Identifies a database (or snapshot) to open/connect to
	/// </summary>
	public interface IDatabaseIdentifier
	{
		/// <summary>
		/// Locates the database or snapshot file to open.
		/// </summary>
		string FilePathString { get; }
		bool IsSnapshot { get; }
		void Serialize(XmlWriter writer);
	}
}
