using System;
using System.Globalization;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Interfaces;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.DataType
{
	/// <summary>A data type as written: its DataTypeName child and, when given, its parameters.</summary>
	[Serializable]
	public class DataType : Element, IDataType
	{
		public DataTypeName Name
		{
			get
			{
				foreach (Element child in GetChildren())
					if (child is DataTypeName) return (DataTypeName) child;
				return null;
			}
		}

		public IDataTypeParameters Parameters
		{
			get
			{
				foreach (Element child in GetChildren())
					if (child is DataTypeParam) return (DataTypeParam) child;
				return null;
			}
		}

		public BuiltInDataType BuiltInType
		{
			get { return Name == null ? BuiltInDataType.NotBuiltin : Name.BuiltInType; }
		}

		/// <summary>The VARYING form: char varying, binary varying.</summary>
		public bool IsVarying => Name != null && Name.ChildElementNamed(StructureParserTokenTypes.VARYING) != null;

		/// <summary>The NATIONAL form: national char, national character varying.</summary>
		public bool IsNational => Name != null && Name.ChildElementNamed(StructureParserTokenTypes.NATIONAL) != null;
	}

	/// <summary>The (possibly schema-qualified) name of a data type.</summary>
	[Serializable]
	public class DataTypeName : Syntax.Name
	{
		/// <summary>The built-in type this names, NotBuiltin for a user type or a schema-qualified name.</summary>
		public BuiltInDataType BuiltInType
		{
			get
			{
				if (Schema != null && !string.Equals(Schema, "sys", StringComparison.OrdinalIgnoreCase))
					return BuiltInDataType.NotBuiltin;
				string name = Object;
				if (name == null) return BuiltInDataType.NotBuiltin;
				name = name.Replace(" ", string.Empty);
				if (string.Equals(name, "doubleprecision", StringComparison.OrdinalIgnoreCase))
					return BuiltInDataType.DoublePrecision;
				BuiltInDataType result;
				if (Enum.TryParse(name, true, out result) && result != BuiltInDataType.NotBuiltin)
					return result;
				return BuiltInDataType.NotBuiltin;
			}
		}

		public bool IsBuiltInDataType
		{
			get { return BuiltInType != BuiltInDataType.NotBuiltin; }
		}
	}

	/// <summary>The parameters of a data type: (size), (precision, scale), (max) or a named parameter.</summary>
	[Serializable]
	public class DataTypeParam : Element, IDataTypeParameters
	{
		private Element Nth(int n)
		{
			Element child = getFirstChild();
			for (int i = 0; i < n && child != null; i++) child = child.getNextSibling();
			return child;
		}

		private static int ToInt(Element e)
		{
			int value;
			return e != null && int.TryParse(e.getText(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public bool IsMax
		{
			get { return Nth(0) != null && string.Equals(Nth(0).getText(), "max", StringComparison.OrdinalIgnoreCase); }
		}

		public bool IsNamed
		{
			get { return Nth(0) is Syntax.Name; }
		}

		/// <summary>The object name of a named parameter, as in xml (CONTENT schema.collection); null when none is written.</summary>
		public Syntax.Name Name
		{
			get { return NamedParameter == null ? null : NamedParameter.GetChildren().OfType<Syntax.Name>().FirstOrDefault(); }
		}

		/// <summary>The (max), CONTENT or DOCUMENT form, or a lone collection name: (keyword [schema.]name) or (name).</summary>
		private Element NamedParameter
		{
			get { return Nth(0) != null && Nth(0).Type == StructureParserTokenTypes.DataTypeNamedParameter ? Nth(0) : null; }
		}

		public bool HasSize
		{
			get { return Nth(0) != null && !IsNamed && (IsMax || ToInt(Nth(0)) != 0 || Nth(0).getText() == "0"); }
		}

		public int Size
		{
			get { return IsMax ? -1 : ToInt(Nth(0)); }
		}

		public bool HasScale
		{
			get { return Nth(1) != null; }
		}

		public int Scale
		{
			get { return ToInt(Nth(1)); }
		}

		/// <summary>The word before the object name, or the lone word: max, CONTENT, DOCUMENT or a collection's name.</summary>
		public string Keyword
		{
			get
			{
				Element word = NamedParameter == null ? null : NamedParameter.getFirstChild();
				return IsMax ? Nth(0).getText() : word == null || word is Syntax.Name ? null : Syntax.Name.RemoveQuotesFromIdentifier(word.getText());
			}
		}
	}
}
