/*
 * Loads an XML Schema document from a stream or text reader and compares it structurally with
 * another loaded schema. Parsing keeps the loaded document in a private field. The schema is valid
 * only when that document has a top-level schema element in the XML Schema namespace. Comparison
 * first checks the root's id, targetNamespace, version and xml:lang attributes. It then pairs
 * child elements in order and wraps each one through WrapNode so that a node object of the
 * matching kind compares itself. Mismatches are collected rather than returned early, so the whole
 * tree is walked even after a difference.
 */
using System;
using System.IO;
using System.Xml;

namespace ZalriLio.DalbeBex.ASTParser.XmlSchema
{
	public sealed partial class Schema :
		ZalriLio.Shared.Utils.DisposableBase,
		ISchemaNode
	{
		/// <summary>
		/// Null until a parse succeeds, and reset to null by a failed parse or by Dispose;
		/// SchemaIsValid and Document read it directly.
		/// </summary>
		XmlDocument _doc = null;

		/// <summary>
		/// Drops the document reference only on an explicit dispose that has not already run; the
		/// base call is always made so the base class can record the disposed state.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					_doc = null;
				}
			}
			base.Dispose (disposing);
		}

		public bool ParseXmlSchema(Stream streamReader)
		{
			try
			{
				_doc = new System.Xml.XmlDocument();
				// With no resolver the load does not fetch DTDs or other external resources
				// referenced by the document.
				_doc.XmlResolver = null;
				_doc.Load(streamReader);
				return SchemaIsValid;
			}
			catch (XmlException)
			{
				// Only XmlException is caught, so an I/O error from the stream still propagates;
				// on malformed XML the field is cleared so SchemaIsValid reports false.
				_doc = null;
				return false;
			}
		}
		public bool ParseXmlSchema(TextReader schemaReader)
		{
			try
			{
				_doc = new System.Xml.XmlDocument();
				_doc.XmlResolver = null;
				_doc.Load(schemaReader);
				return SchemaIsValid;
			}
			catch (XmlException)
			{
				_doc = null;
				return false;
			}
		}

		public bool SchemaIsValid
		{
			get
			{
				if (_doc == null)
					return false;
				// Node scans the document on every call, so this fails for well-formed XML whose
				// root is not xs:schema.
				if (Node == null)
					return false;
				return true;
			}
		}

		public XmlDocument Document
		{
			get {return _doc;}
		}

		/// <summary>
		/// Both sides must hold a loaded schema before the attribute and child comparison runs,
		/// with this instance passed as the root.
		/// </summary>
		public bool CompareTo(Schema xml)
		{
			if (!SchemaIsValid)
				return false;
			if (!xml.SchemaIsValid)
				return false;

			return this.CompareTo(xml, this);
		}

		#region ISchemaNode Members
		Schema ISchemaNode.Schema
		{
			get {return this;}
		}
		public string Name
		{
			get {return null;}
		}
		public string NamespaceUri
		{
			get {return null;}
		}
		public XmlNode Node
		{
			get
			{
				foreach (XmlNode node in this._doc.ChildNodes) 
				{
					if (node.NamespaceURI == "http://www.w3.org/2001/XMLSchema" && node.LocalName == "schema")
						return node;
				}
				return null;
			}
		}

		/// <summary>
		/// Walks both lists with separate cursors, skipping non-element nodes on each side
		/// independently, so whitespace or comments never shift the pairing. For example, one =
		/// [comment, a] and two = [a] pairs a with a after oneIndex steps past the comment.
		/// </summary>
		internal bool CompareChildren(XmlNodeList one, XmlNodeList two, Schema schema)
		{
			bool result = true;
			int oneIndex = 0;
			int twoIndex = 0;
			while (oneIndex < one.Count && twoIndex < two.Count)
			{
				XmlNode oneNode = one[oneIndex];
				if (oneNode.NodeType != XmlNodeType.Element)
				{
					++oneIndex;
					continue;
				}

				XmlNode twoNode = two[twoIndex];
				if (twoNode.NodeType != XmlNodeType.Element)
				{
					++twoIndex;
					continue;
				}

				++oneIndex;
				++twoIndex;

				ISchemaNode oneSchemaNode = this.WrapNode(oneNode);
				// Each node is wrapped by its own schema so that later prefix lookups resolve
				// against the correct document.
				ISchemaNode twoSchemaNode = schema.WrapNode(twoNode);
				// n.b. they may both be null (e.g. comments) so that is a match
				if (oneSchemaNode == null && twoSchemaNode == null)
					continue;

				if (oneSchemaNode == null)
				{
					result = false;
					continue;
				}
				if (twoSchemaNode == null)
				{
					result = false;
					continue;
				}

				// compare them
				if (!oneSchemaNode.CompareTo(twoSchemaNode, this))
					result = false;
			}

			// now consume any non-elements at the end of the schema
			for(int i = oneIndex; i<one.Count; ++i)
				if (one[i].NodeType == XmlNodeType.Element)
					result = false;

			for(int i = twoIndex; i<two.Count; ++i)
				if (two[i].NodeType == XmlNodeType.Element)
					result = false;

			return result;
		}

		public bool CompareTo(ISchemaNode schemaNode, Schema root)
		{
			Schema xml = schemaNode as Schema;
			if (xml == null)
				return false;

			bool result = true;

			// Absent id and lang read as an empty string, so a missing attribute equals an empty
			// one. Absent version and targetNamespace read as null, so missing and empty values
			// differ.
			if (id != xml.id)
			{
				result = false;
			}
			if (targetNamespace != xml.targetNamespace)
			{
				result = false;
			}
			if (version != xml.version)
			{
				result = false;
			}
			if (lang != xml.lang)
			{
				result = false;
			}

			XmlNodeList thisItems = this.Node.ChildNodes;
			XmlNodeList items = schemaNode.Node.ChildNodes;
			IterationWrapper filteredItems = new IterationWrapper(items, schemaNode.Schema);
			if (!CompareChildren(thisItems, filteredItems))
			{
				result = false;
			}

			return result;
		}

		internal string attributeFormDefault
		{
			get
			{
				// An absent form default falls back to the XML Schema default of qualified-or-not,
				// which is unqualified; the block and final defaults fall back to empty.
				XmlAttribute attribute = this.Node.Attributes["attributeFormDefault"];
				if (attribute == null)
					return "unqualified";
                return attribute.Value;
			}
		}

		internal string blockDefault
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["blockDefault"];
				if (attribute == null)
					return "";
                return attribute.Value;
			}
		}

		internal string elementFormDefault
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["elementFormDefault"];
				if (attribute == null)
					return "unqualified";
                return attribute.Value;
			}
		}

		internal string finalDefault
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["finalDefault"];
				if (attribute == null)
					return "";
                return attribute.Value;
			}
		}

		private string id
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["id"];
				if (attribute == null)
					return "";
				return attribute.Value;
			}
		}
		internal string targetNamespace
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["targetNamespace"];
				if (attribute == null)
					return null;
				return attribute.Value;
			}
		}
		private string version
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["version"];
				if (attribute == null)
					return null;
				return attribute.Value;
			}
		}
		private string lang
		{
			get
			{
				XmlAttribute attribute = this.Node.Attributes["xml:lang"];
				if (attribute == null)
					return "";
				return attribute.Value;
			}
		}
		/// <summary>
		/// Returns null for anything outside the XML Schema namespace and for schema, notation or
		/// unknown local names. CompareChildren treats two nulls as a match and a single null as a
		/// mismatch.
		/// </summary>
		internal ISchemaNode WrapNode(XmlNode node)
		{
			// ignore comments etc
			if (node.NamespaceURI != "http://www.w3.org/2001/XMLSchema")
				return null;

			switch (node.LocalName)
			{
				case "schema":                      return null; // can't have another one of these, so do nothing (n.b. include and import create new schema's)
				case "annotation":                  return new Annotation		(node, this);
				case "all":                         return new All				(node, this);
				case "any":                         return new Any				(node, this);
				case "anyAttribute":                return new AnyAttribute		(node, this);
				case "attribute":                   return new Attribute        (node, this);
				case "attributeGroup":              return new AttributeGroup   (node, this);
				case "choice":                      return new Choice           (node, this);
				case "complexContent":              return new ComplexContent   (node, this);
				case "complexType":                 return new ComplexType      (node, this);
				case "group":                       return new Group            (node, this);
				case "element":                     return new Element			(node, this);
				case "enumeration":                 return new Enumeration		(node, this);
				case "extension":                   return new Extension		(node, this);
				case "include":                     return new Include			(node, this);
				case "import":                      return new Import			(node, this);
				case "list":                        return new List				(node, this);
				case "redefine":                    return new Redefine			(node, this);
				case "restriction":                 return new Restriction		(node, this);
				case "sequence":                    return new Sequence			(node, this);
				case "simpleContent":               return new SimpleContent	(node, this);
				case "simpleType":                  return new SimpleType		(node, this);
				case "union":                       return new Union			(node, this);
				case "fractionDigits":
				case "length":
				case "maxLength":
				case "maxExclusive":
				case "maxInclusive":
				case "minLength":
				case "minExclusive":
				case "minInclusive":
				case "pattern":
				case "totalDigits":
				// All facet elements share one wrapper type, which is built with the element's own
				// node.
				case "whiteSpace":                  return new QuantifierBase   (node, this);
				case "notation":                    return null;
				default:                            return null;
			}
		}

		#endregion

		/// <summary>
		/// Keeps the text after the first colon, so "xs:string" becomes "string"; input without a
		/// colon is returned as given.
		/// </summary>
		internal static string RemoveNamespacePrefix(string str)
		{
			if (str == null)
				return null;
			int index = -1;
			string result = str;
			for (int i = 0; i < str.Length; ++i)
			{
				if (str[i] == ':')
				{
					index = i;
					break;
				}
			}
			if (index >= 0)
			{
				result = str.Substring(index + 1);
			}
			return result;
		}
		/// <summary>
		/// Resolves the prefix before the first colon against the schema root's in-scope namespace
		/// declarations, so "xs:string" yields the URI bound to xs. An unprefixed name takes the
		/// target namespace, which is null when that attribute is absent.
		/// </summary>
		internal static string GetNamespaceFromPrefix(string str, Schema schema)
		{
			if (str == null)
				return null;
			int index = -1;
			string prefix = null;
			for (int i = 0; i < str.Length; ++i)
			{
				if (str[i] == ':')
				{
					index = i;
					break;
				}
			}
			if (index >= 0)
			{
				prefix = str.Substring(0, index);
			}
			if (prefix != null)
			{
				// look up the prefix
				return schema.Node.GetNamespaceOfPrefix(prefix);
			}
			else
			{
				return schema.targetNamespace;
			}
		}
	}
}
