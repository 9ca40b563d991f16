using System.Xml;

namespace ZalriLio.DalbeBex.ASTParser.XmlSchema
{
	/// <summary>
	/// Describes a node in the XSD
	/// </summary>
	public interface ISchemaNode
	{
		/// <summary>
		/// The XML node this wrapper describes. For Schema it is the xs:schema root element.
		/// </summary>
		XmlNode Node
		{
			get;
		}
		Schema Schema
		{
			get;
		}

		/// <summary>
		/// root is the schema that started the comparison.
		/// </summary>
		bool CompareTo(ISchemaNode schemaNode, Schema root);
		string Name
		{
			get;
		}
		string NamespaceUri
		{
			get;
		}
	}

	/// <summary>
	/// errors found
	/// </summary>
	public enum SchemaError
	{
		/// <summary>
		/// Problem found, but reported as a warning
		/// </summary>
		Warnings		= 0x0000,			
		/// <summary>
		/// problem found that is legal for an XSD, but is not present when used in SqlValidateXML
		/// </summary>
		UnsupportedInSqlServer	= 1,		
		/// <summary>
		/// annotations are not compared
		/// </summary>
		AnnotationsNotCompared	= 2,
		/// <summary>
		/// An error has been detected
		/// </summary>
		Errors			= 0x10000,
		/// <summary>
		/// The schema was not a valid schema
		/// </summary>
		NotASchema		= 0x10001,
		/// <summary>
		/// An element or attribute had the incorrect namespace
		/// </summary>
		IncorrectNamespace	= 0x10002,
		/// <summary>
		/// An element / attribute was wrong
		/// </summary>
		IncorrectNode		= 0x10003,
		/// <summary>
		/// a node contained some items that weren't expected
		/// </summary>
		UnexpectedNode		= 0x10004,
		/// <summary>
		/// a node contained multiple copies of an item that should only occur once
		/// </summary>
		DuplicateNode		= 0x10005,
	}
}
