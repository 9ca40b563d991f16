using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// A multi-part name (server.database.schema.object) as the parser builds it: identifier
	/// children separated by DOT children; a leading dot stands for an empty part.
	/// </summary>
	[Serializable]
	public class Name : Element
	{
		/// <summary>The parts, first to last, unquoted; an omitted part is the empty string.</summary>
		public IList<string> Parts
		{
			get
			{
				var parts = new List<string>();
				bool expectingPart = true;
				foreach (Element child in GetChildren())
				{
					if (child.Type == StructureParserTokenTypes.DOT)
					{
						if (expectingPart) parts.Add(string.Empty);
						expectingPart = true;
					}
					else
					{
						parts.Add(child.Type == StructureParserTokenTypes.STAR ? "*" : RemoveQuotesFromIdentifier(child.getText()));
						expectingPart = false;
					}
				}
				if (parts.Count == 0 && !string.IsNullOrEmpty(getText()))
					parts.Add(RemoveQuotesFromIdentifier(getText()));
				return parts;
			}
		}

		private string PartFromEnd(int index)
		{
			IList<string> parts = Parts;
			int i = parts.Count - 1 - index;
			if (i < 0) return null;
			return parts[i].Length == 0 ? null : parts[i];
		}

		/// <summary>A column name ([[[schema.]table.]column]) rather than an object name.</summary>
		private bool IsColumnName =>
			Type == StructureParserTokenTypes.ColumnName || Type == StructureParserTokenTypes.NoStoreColumnName;

		private int ObjectIndex => IsColumnName ? 1 : 0;

		/// <summary>The number of parts written, omitted ones included.</summary>
		public int Count => Parts.Count;

		/// <summary>For a column name, the column; null for an object name.</summary>
		public string ColumnName => IsColumnName ? PartFromEnd(0) : null;

		/// <summary>True for a column name ending in * (all columns).</summary>
		public bool Wildcard => IsColumnName && Parts.Count > 0 && Parts[Parts.Count - 1] == "*";

		public string Object => PartFromEnd(ObjectIndex);
		public string Schema => PartFromEnd(ObjectIndex + 1);
		public string Database => PartFromEnd(ObjectIndex + 2);
		public string Server => PartFromEnd(ObjectIndex + 3);

		/// <summary>The object name with its qualifiers, each part in square brackets: [dbo].[t].</summary>
		public string ToTableQuotedString()
		{
			var parts = new List<string>();
			foreach (string part in new[] { Server, Database, Schema, Object })
			{
				if (part == null && parts.Count == 0) continue;
				parts.Add(part == null ? string.Empty : QuoteIdentifier(part));
			}
			return string.Join(".", parts);
		}

		/// <summary>The parts as written, each in square brackets: [dbo].[t].</summary>
		public string ToQuotedString()
		{
			var parts = new List<string>();
			foreach (string part in Parts) parts.Add(part.Length == 0 ? part : QuoteIdentifier(part));
			return string.Join(".", parts);
		}

		/// <summary>Asks the resolver in scope for the object this name refers to.</summary>
		public ISqlObject Resolve()
		{
			return Resolve(ValueForProperty(Properties.ResolverProperty.Value) as IResolver);
		}

		public ISqlObject Resolve(IResolver resolver)
		{
			if (resolver == null) return null;
			return resolver.ObjectForName(this, Schema, Object, Server, Database);
		}

		/// <summary>[name], "name" or a plain name, without its delimiters; doubled closing delimiters are undone.</summary>
		public static string RemoveQuotesFromIdentifier(string identifier)
		{
			if (identifier == null || identifier.Length < 2) return identifier;
			char first = identifier[0];
			char last = identifier[identifier.Length - 1];
			string inner = identifier.Substring(1, identifier.Length - 2);
			if (first == '[' && last == ']') return inner.Replace("]]", "]");
			if (first == '"' && last == '"') return inner.Replace("\"\"", "\"");
			if (first == '\'' && last == '\'') return inner.Replace("''", "'");
			return identifier;
		}

		/// <summary>A one-part name the parser knows as a built-in function (COUNT, GETDATE...).</summary>
		public bool IsBuiltInFunction
		{
			get { return Count == 1 && Object != null && StructureParser.FunctionNames.Contains(Object.ToUpperInvariant()); }
		}

		/// <summary>True for an OPENDATASOURCE(provider, init string) reference, which names no object here.</summary>
		public bool IsOpenDataSource
		{
			get
			{
				Element first = getFirstChild();
				return first != null && first.Type == StructureParserTokenTypes.OpenDataSourceParameters;
			}
		}

		/// <summary>The name in square brackets, with closing brackets doubled.</summary>
		public static string QuoteIdentifier(string identifier)
		{
			return QuoteIdentifier(identifier, QuotingStyle.SquareBrackets);
		}

		/// <summary>
		/// With onlyWhereNeeded, a regular identifier that is not a keyword stays as it is; anything
		/// else is delimited in the given style.
		/// </summary>
		public static string QuoteIdentifier(string identifier, QuotingStyle style, bool onlyWhereNeeded)
		{
			if (onlyWhereNeeded && identifier != null && RegularIdentifier.IsMatch(identifier) && !Keywords.Contains(identifier.ToLowerInvariant()))
				return identifier;
			return QuoteIdentifier(identifier, style);
		}

		private static readonly System.Text.RegularExpressions.Regex RegularIdentifier =
			new System.Text.RegularExpressions.Regex(@"^[\p{L}_@#][\p{L}\p{Nd}@$#_]*$");

		private static readonly HashSet<string> Keywords = new HashSet<string>(new StructureLexer(System.IO.TextReader.Null).Literals);

		public static string QuoteIdentifier(string identifier, QuotingStyle style)
		{
			if (identifier == null || style == QuotingStyle.Never) return identifier;
			var sb = new StringBuilder();
			if (style == QuotingStyle.DoubleQuotes)
				sb.Append('"').Append(identifier.Replace("\"", "\"\"")).Append('"');
			else
				sb.Append('[').Append(identifier.Replace("]", "]]")).Append(']');
			return sb.ToString();
		}
	}
}
