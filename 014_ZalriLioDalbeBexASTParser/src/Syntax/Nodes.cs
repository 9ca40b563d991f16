using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;

// Syntax nodes the factory and the other nodes name but which the tree does not hold; written
// from their callers: each keeps only what its callers use.
namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>An expression with an alias: the expression, then the alias when one was given.</summary>
	[Serializable]
	public class AliasExpression : Alias
	{
	}

	/// <summary>A list of nodes: the ones given, or the children of a node.</summary>
	public sealed class AstList : List<Element>
	{
		public AstList(IEnumerable<Element> elements)
			: base(elements)
		{
		}

		public AstList(Element parent)
			: base(parent.GetChildren())
		{
		}
	}

	/// <summary>
	/// The nodes under a root that IsValidChildElement accepts, found depth first through the
	/// nodes ShouldVisitChildren opens; read afresh on every enumeration.
	/// </summary>
	public abstract class RecursiveViewCollection : IEnumerable<Element>
	{
		protected RecursiveViewCollection(Element root)
		{
			Root = root;
		}

		public Element Root { get; }

		public abstract bool IsValidChildElement(Element element);

		public abstract bool ShouldVisitChildren(Element element);

		public IEnumerator<Element> GetEnumerator()
		{
			var pending = new Stack<Element>();
			pending.Push(Root);
			while (pending.Count > 0)
			{
				Element element = pending.Pop();
				if (element != Root && IsValidChildElement(element)) yield return element;
				if (ShouldVisitChildren(element))
				{
					foreach (Element child in element.GetChildren().Reverse()) pending.Push(child);
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class ApproxPercentileFunction : PercentileFunction
	{
	}

	/// <summary>expression AT TIME ZONE zone.</summary>
	[Serializable]
	public class AtTimeZone : Node
	{
	}

	/// <summary>expression [NOT] BETWEEN low AND high: the tested expression, then the BetweenValues node.</summary>
	[Serializable]
	public class Between : Node
	{
	}

	/// <summary>The low AND high bounds of a BETWEEN.</summary>
	[Serializable]
	public class BetweenValues : Node
	{
	}

	/// <summary>The ELSE branch of a CASE.</summary>
	[Serializable]
	public class CaseElse : Node
	{
	}

	/// <summary>A CASE expression, searched or simple.</summary>
	[Serializable]
	public class CaseFunction : Node
	{
	}

	/// <summary>expression COLLATE collation: the collated expression, then the collation name.</summary>
	[Serializable]
	public class Collate : Node
	{
		public string Collation
		{
			get
			{
				Element name = getFirstChild() == null ? null : getFirstChild().getNextSibling();
				return name == null ? getText() : Name.RemoveQuotesFromIdentifier(name.getText());
			}
		}

		protected override Node[] CacheAppliesTo()
		{
			Node collated = getFirstChild() as Node;
			return collated == null ? null : new[] { collated };
		}
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.General
{
	/// <summary>A column of an index or key with its ASC or DESC.</summary>
	[Serializable]
	public class OrderedColumn : Element, IOrderedColumn
	{
		public string ColumnName
		{
			get
			{
				Element name = getFirstChild();
				Name columnName = name as Name;
				if (columnName != null) return columnName.ColumnName ?? columnName.Object;
				return Name.RemoveQuotesFromIdentifier(name == null ? getText() : name.getText());
			}
		}

		public ColumnOrdering Ordering
		{
			get
			{
				foreach (Element child in GetChildren())
				{
					if (child.Type == StructureParserTokenTypes.DESC) return ColumnOrdering.Descending;
					if (child.Type == StructureParserTokenTypes.ASC) return ColumnOrdering.Ascending;
				}
				return ColumnOrdering.NotSpecified;
			}
		}
	}

	/// <summary>The columns of an index or key.</summary>
	[Serializable]
	public class OrderedColumnList : Element, IEnumerable<IOrderedColumn>
	{
		public new IEnumerator<IOrderedColumn> GetEnumerator()
		{
			return GetChildren().OfType<IOrderedColumn>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>Finds the name a CREATE or ALTER statement gives its object: the first Name among its children or theirs.</summary>
	internal static class NewObjectNames
	{
		internal static Name Find(Element statement)
		{
			foreach (Element child in statement.GetChildren())
			{
				Name name = child as Name;
				if (name != null) return name;
				foreach (Element grandChild in child.GetChildren())
				{
					name = grandChild as Name;
					if (name != null) return name;
				}
			}
			return null;
		}

		/// <summary>The first Name under the statement's child of the given type; null when there is none.</summary>
		internal static Name NameUnder(Element statement, int childType)
		{
			Element part = statement.ChildElementNamed(childType);
			return part == null ? null : part.GetChildren().OfType<Name>().FirstOrDefault();
		}

		/// <summary>The unquoted text of the first child under the statement's child of the given type; null when there is none.</summary>
		internal static string IdentifierUnder(Element statement, int childType)
		{
			Element part = statement.ChildElementNamed(childType);
			Element identifier = part == null ? null : part.getFirstChild();
			return identifier == null ? null : Name.RemoveQuotesFromIdentifier(identifier.getText());
		}

		/// <summary>The EXECUTE AS node among the WITH options; null without one.</summary>
		private static Element ExecuteAsNode(Element options)
		{
			return options == null ? null : options.ChildElementNamed(StructureParserTokenTypes.EXECUTE);
		}

		/// <summary>EXECUTE AS CALLER, SELF, OWNER or 'user' of a procedure's or trigger's WITH options.</summary>
		internal static ExecuteAsWhat ExecuteAsWhat(Element options)
		{
			Element executeAs = ExecuteAsNode(options);
			if (executeAs == null) return Statements.CreateOrAlter.ExecuteAsWhat.NotSpecified;
			Element who = executeAs.getFirstChild();
			if (who is Expressions.Constant) return Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSpecificUser;
			switch (who == null ? string.Empty : who.getText().ToUpperInvariant())
			{
				case "CALLER": return Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsCaller;
				case "SELF": return Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSelf;
				case "OWNER": return Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsOwner;
				default: return Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsBadIdentifier;
			}
		}

		/// <summary>The user of EXECUTE AS 'user'; null for the other forms.</summary>
		internal static string ExecuteAsUser(Element options)
		{
			Element executeAs = ExecuteAsNode(options);
			var user = executeAs == null ? null : executeAs.getFirstChild() as Expressions.Constant;
			return user == null ? null : user.StringValue;
		}

		/// <summary>The WITH options of a procedure or trigger: RECOMPILE, ENCRYPTION, NATIVE_COMPILATION and the EXECUTE AS form.</summary>
		internal static ProcedureOptions ProcedureOptions(Element options)
		{
			ProcedureOptions found = Statements.CreateOrAlter.ProcedureOptions.None;
			if (options == null) return found;
			foreach (Element option in options.GetChildren())
			{
				switch (option.Type == StructureParserTokenTypes.EXECUTE ? "EXECUTE" : option.getText().ToUpperInvariant())
				{
					case "RECOMPILE": found |= Statements.CreateOrAlter.ProcedureOptions.Recompile; break;
					case "ENCRYPTION": found |= Statements.CreateOrAlter.ProcedureOptions.Encryption; break;
					case "NATIVE_COMPILATION": found |= Statements.CreateOrAlter.ProcedureOptions.NativeCompilation; break;
					case "EXECUTE":
						switch (ExecuteAsWhat(options))
						{
							case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsCaller: found |= Statements.CreateOrAlter.ProcedureOptions.ExecuteAsCaller; break;
							case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSelf: found |= Statements.CreateOrAlter.ProcedureOptions.ExecuteAsSelf; break;
							case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsOwner: found |= Statements.CreateOrAlter.ProcedureOptions.ExecuteAsOwner; break;
							case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSpecificUser: found |= Statements.CreateOrAlter.ProcedureOptions.ExecuteAsSpecificUser; break;
							default: found |= Statements.CreateOrAlter.ProcedureOptions.ExecuteAsBadIdentifier; break;
						}
						break;
				}
			}
			return found;
		}

		/// <summary>
		/// A trigger's options, from both of its Options parts: ENCRYPTION and EXECUTE AS (WITH before
		/// FOR), APPEND and NOT FOR REPLICATION (after the events).
		/// </summary>
		internal static TriggerOptions TriggerOptions(Element trigger)
		{
			TriggerOptions found = Statements.CreateOrAlter.TriggerOptions.None;
			foreach (Element options in trigger.GetChildren().Where(c => c.Type == StructureParserTokenTypes.Options))
			{
				foreach (Element option in options.GetChildren())
				{
					if (option.Type == StructureParserTokenTypes.NotForReplication) found |= Statements.CreateOrAlter.TriggerOptions.NotForReplication;
					else if (option.Type == StructureParserTokenTypes.EXECUTE) found |= Statements.CreateOrAlter.TriggerOptions.ExecuteAs | ExecuteAsOption(ExecuteAsWhat(options));
					else if (StatementWords.Is(option, "ENCRYPTION")) found |= Statements.CreateOrAlter.TriggerOptions.Encryption;
					else if (StatementWords.Is(option, "APPEND")) found |= Statements.CreateOrAlter.TriggerOptions.Append;
				}
			}
			return found;
		}

		private static TriggerOptions ExecuteAsOption(ExecuteAsWhat what)
		{
			switch (what)
			{
				case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsCaller: return Statements.CreateOrAlter.TriggerOptions.ExecuteAsCaller;
				case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSelf: return Statements.CreateOrAlter.TriggerOptions.ExecuteAsSelf;
				case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsOwner: return Statements.CreateOrAlter.TriggerOptions.ExecuteAsOwner;
				case Statements.CreateOrAlter.ExecuteAsWhat.ExecuteAsSpecificUser: return Statements.CreateOrAlter.TriggerOptions.ExecuteAsUser;
				default: return Statements.CreateOrAlter.TriggerOptions.ExecuteAsIdentifier;
			}
		}

		/// <summary>True for the ALTER form: the node types of this grammar name them Alter...Statement.</summary>
		internal static bool IsAlter(int type)
		{
			foreach (System.Reflection.FieldInfo field in typeof(StructureParserTokenTypes).GetFields())
			{
				if (field.IsLiteral && field.FieldType == typeof(int) && (int) field.GetRawConstantValue() == type)
					return field.Name.StartsWith("Alter", StringComparison.Ordinal);
			}
			return false;
		}
	}

	/// <summary>
	/// Reads the words the parser keeps flat after a statement's name (the Generic run of
	/// CreateOrAlterOther): keywords are matched by their text, without case, and an "=" after
	/// them is stepped over.
	/// </summary>
	internal static class StatementWords
	{
		internal static IList<Element> Of(Element statement)
		{
			Element run = statement.ChildElementNamed(StructureParserTokenTypes.Generic);
			return run == null ? new List<Element>() : run.GetChildren();
		}

		/// <summary>The index just past the first run of the given keywords, or -1.</summary>
		internal static int Find(IList<Element> words, params string[] keywords)
		{
			for (int i = 0; i + keywords.Length <= words.Count; i++)
			{
				int j = 0;
				while (j < keywords.Length && Is(words[i + j], keywords[j])) j++;
				if (j == keywords.Length) return i + j;
			}
			return -1;
		}

		internal static bool Has(IList<Element> words, params string[] keywords)
		{
			return Find(words, keywords) >= 0;
		}

		internal static bool Is(Element word, string keyword)
		{
			return word != null && string.Equals(word.getText(), keyword, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The index of the word after the given keywords (and an "="), or -1.</summary>
		internal static int After(IList<Element> words, params string[] keywords)
		{
			int next = Find(words, keywords);
			if (next < 0) return -1;
			if (next < words.Count && words[next].Type == StructureParserTokenTypes.EQUALS) next++;
			return next < words.Count ? next : -1;
		}

		internal static Element WordAfter(IList<Element> words, params string[] keywords)
		{
			int index = After(words, keywords);
			return index < 0 ? null : words[index];
		}

		/// <summary>The word after the keywords without its quotes ([x], "x", 'x', N'x'), or null.</summary>
		internal static string TextAfter(IList<Element> words, params string[] keywords)
		{
			Element word = WordAfter(words, keywords);
			if (word == null) return null;
			string text = word.getText();
			if (word.Type == StructureParserTokenTypes.UnicodeStringLiteral && text.StartsWith("N", StringComparison.OrdinalIgnoreCase)) text = text.Substring(1);
			return Name.RemoveQuotesFromIdentifier(text);
		}

		/// <summary>The words inside the brackets that follow the keywords; empty when none follow.</summary>
		internal static IList<Element> Bracketed(IList<Element> words, params string[] keywords)
		{
			return BracketedAt(words, After(words, keywords));
		}

		/// <summary>The words inside the brackets that open at index; empty when none open there.</summary>
		internal static IList<Element> BracketedAt(IList<Element> words, int index)
		{
			var inside = new List<Element>();
			if (index < 0 || words[index].Type != StructureParserTokenTypes.LPAREN) return inside;
			int depth = 0;
			for (int i = index; i < words.Count; i++)
			{
				if (words[i].Type == StructureParserTokenTypes.LPAREN && depth++ == 0) continue;
				if (words[i].Type == StructureParserTokenTypes.RPAREN && --depth == 0) break;
				inside.Add(words[i]);
			}
			return inside;
		}

		/// <summary>The words outside any brackets.</summary>
		internal static IList<Element> Unbracketed(IList<Element> words)
		{
			var outside = new List<Element>();
			int depth = 0;
			foreach (Element word in words)
			{
				if (word.Type == StructureParserTokenTypes.LPAREN) depth++;
				else if (word.Type == StructureParserTokenTypes.RPAREN) depth--;
				else if (depth == 0) outside.Add(word);
			}
			return outside;
		}

		/// <summary>The words between commas.</summary>
		internal static IList<IList<Element>> Split(IList<Element> words)
		{
			var items = new List<IList<Element>> { new List<Element>() };
			foreach (Element word in words)
			{
				if (word.Type == StructureParserTokenTypes.COMMA) items.Add(new List<Element>());
				else items[items.Count - 1].Add(word);
			}
			items.RemoveAll(item => item.Count == 0);
			return items;
		}

		/// <summary>The dotted name that starts at index, as a Name node of its own over copies of its words.</summary>
		internal static Name NameAt(IList<Element> words, int index)
		{
			if (index < 0) return null;
			var name = new Name();
			name.Type = StructureParserTokenTypes.ObjectName;
			name.addChild(Copy(words[index]));
			for (int i = index + 1; i + 1 < words.Count && words[i].Type == StructureParserTokenTypes.DOT; i += 2)
			{
				name.addChild(Copy(words[i]));
				name.addChild(Copy(words[i + 1]));
			}
			return name;
		}

		/// <summary>A node of the same class, type and text as the word, outside the tree.</summary>
		internal static Element Copy(Element word)
		{
			var copy = (Element) Activator.CreateInstance(word.GetType());
			copy.initialize(word);
			return copy;
		}
	}

	[Serializable]
	public class ApplicationRole : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.ApplicationRole;

		/// <summary>WITH DEFAULT_SCHEMA = schema; null when not given.</summary>
		public string DefaultSchema => StatementWords.TextAfter(StatementWords.Of(this), "DEFAULT_SCHEMA");
	}

	/// <summary>CREATE ASSEMBLY name [AUTHORIZATION owner] FROM files [WITH PERMISSION_SET = ...].</summary>
	[Serializable]
	public sealed class Assembly : AssemblyBase
	{
		public override AssemblyPermissionSet PermissionSet
		{
			get
			{
				foreach (Element part in GetChildren())
				foreach (Element option in part.GetChildren())
				{
					if (!option.getText().Equals("permission_set", StringComparison.OrdinalIgnoreCase) || option.getFirstChild() == null)
						continue;
					string found = option.getFirstChild().getText();
					if (found.Equals("safe", StringComparison.OrdinalIgnoreCase)) return AssemblyPermissionSet.Safe;
					if (found.Equals("external_access", StringComparison.OrdinalIgnoreCase)) return AssemblyPermissionSet.ExternalAccess;
					if (found.Equals("unsafe", StringComparison.OrdinalIgnoreCase)) return AssemblyPermissionSet.Unsafe;
					return AssemblyPermissionSet.Unknown;
				}
				return AssemblyPermissionSet.NotSpecified;
			}
		}

		/// <summary>The files or bits the assembly is created from: the expressions of its FROM part.</summary>
		public override ICollection<Element> Expressions
		{
			get
			{
				foreach (Element part in GetChildren())
				{
					if (part.getFirstChild() is Expression) return part.GetChildren();
				}
				return null;
			}
		}
	}

	[Serializable]
	public class Certificate : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Certificate;
	}

	[Serializable]
	public class Contract : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Contract;

		/// <summary>The message_type_name SENT BY INITIATOR|TARGET|ANY entries in brackets, each with its words.</summary>
		public IList<ContractSentBy> Messages
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				var messages = new List<ContractSentBy>();
				foreach (IList<Element> item in StatementWords.Split(StatementWords.BracketedAt(words, words.ToList().FindIndex(word => word.Type == StructureParserTokenTypes.LPAREN))))
				{
					var message = new ContractSentBy();
					foreach (Element word in item) message.addChild(StatementWords.Copy(word));
					messages.Add(message);
				}
				return messages;
			}
		}
	}

	[Serializable]
	public class CreateType : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.UserDefinedType;

		/// <summary>FROM base type: the type; null for a table or CLR type.</summary>
		public DataType.DataType DataType => ChildElementNamed(StructureParserTokenTypes.TypeFrom, StructureParserTokenTypes.DataType) as DataType.DataType;

		/// <summary>FROM base type [NULL | NOT NULL].</summary>
		public Tables.Nullability IsNull
		{
			get
			{
				Element from = ChildElementNamed(StructureParserTokenTypes.TypeFrom);
				if (from != null && from.ChildElementNamed(StructureParserTokenTypes.NotNull) != null) return Tables.Nullability.NotNull;
				if (from != null && from.ChildElementNamed(StructureParserTokenTypes.NULL) != null) return Tables.Nullability.Null;
				return Tables.Nullability.NotSpecified;
			}
		}

		/// <summary>AS TABLE (...): the columns, constraints and indexes; null for other types.</summary>
		public Tables.TablePropertyList Table => ChildElementNamed(StructureParserTokenTypes.TypeTable, StructureParserTokenTypes.TablePropertyList) as Tables.TablePropertyList;

		/// <summary>WITH (MEMORY_OPTIMIZED = ON) of a table type.</summary>
		public bool MemoryOptimized
		{
			get
			{
				Element options = ChildElementNamed(StructureParserTokenTypes.Options);
				if (options == null) return false;
				foreach (Element option in options.GetChildren())
				{
					IList<Element> words = option.GetChildren();
					if (words.Count == 3 && StatementWords.Is(words[0], "MEMORY_OPTIMIZED"))
						return StatementWords.Is(words[2], "ON");
				}
				return false;
			}
		}

		/// <summary>EXTERNAL NAME assembly[.class] of a CLR type; null for other types.</summary>
		public Name ExternalName => NewObjectNames.NameUnder(this, StructureParserTokenTypes.TypeExternalName);
	}

	[Serializable]
	public class FulltextCatalog : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.FullTextCatalog;

		/// <summary>WITH ACCENT_SENSITIVITY = ON|OFF and AS DEFAULT.</summary>
		public FulltextCatalogOptions Options
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				var options = FulltextCatalogOptions.None;
				Element accent = StatementWords.WordAfter(words, "ACCENT_SENSITIVITY");
				if (StatementWords.Is(accent, "ON")) options |= FulltextCatalogOptions.AccentSensitivityOn;
				else if (StatementWords.Is(accent, "OFF")) options |= FulltextCatalogOptions.AccentSensitivityOff;
				if (StatementWords.Has(words, "AS", "DEFAULT")) options |= FulltextCatalogOptions.AsDefault;
				return options;
			}
		}

		/// <summary>ON FILEGROUP filegroup; null when not given.</summary>
		public string Filegroup => StatementWords.TextAfter(StatementWords.Of(this), "ON", "FILEGROUP");

		/// <summary>IN PATH 'rootpath'; null when not given.</summary>
		public string Path => StatementWords.TextAfter(StatementWords.Of(this), "IN", "PATH");
	}

	[Serializable]
	public class FulltextIndex : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Index;

		/// <summary>The table or indexed view: the name after ON.</summary>
		public Name Table => NewObjectNode;

		/// <summary>KEY INDEX index_name.</summary>
		public string KeyIndex => StatementWords.TextAfter(StatementWords.Of(this), "KEY", "INDEX");

		/// <summary>The catalog of ON catalog or ON (catalog, FILEGROUP filegroup); null when not given.</summary>
		public string FulltextCatalog => CatalogOrFilegroup(false);

		/// <summary>The filegroup of ON (FILEGROUP filegroup); null when not given.</summary>
		public string FileGroup => CatalogOrFilegroup(true);

		private string CatalogOrFilegroup(bool filegroup)
		{
			IList<Element> words = StatementWords.Of(this);
			int on = StatementWords.After(words, "KEY", "INDEX") + 1;
			if (on <= 0 || on + 1 >= words.Count || !StatementWords.Is(words[on], "ON")) return null;
			if (words[on + 1].Type != StructureParserTokenTypes.LPAREN)
				return filegroup ? null : Name.RemoveQuotesFromIdentifier(words[on + 1].getText());
			foreach (IList<Element> item in StatementWords.Split(StatementWords.BracketedAt(words, on + 1)))
			{
				bool isFilegroup = StatementWords.Is(item[0], "FILEGROUP");
				if (isFilegroup == filegroup && item.Count > (isFilegroup ? 1 : 0))
					return Name.RemoveQuotesFromIdentifier(item[isFilegroup ? 1 : 0].getText());
			}
			return null;
		}

		/// <summary>The columns in brackets after the table name, each with its TYPE COLUMN and LANGUAGE.</summary>
		public IList<FulltextColumn> Columns
		{
			get
			{
				var columns = new List<FulltextColumn>();
				foreach (IList<Element> item in StatementWords.Split(StatementWords.BracketedAt(StatementWords.Of(this), 0)))
				{
					var column = new FulltextColumn();
					foreach (Element word in item) column.addChild(StatementWords.Copy(word));
					columns.Add(column);
				}
				return columns;
			}
		}

		/// <summary>CHANGE_TRACKING [=] MANUAL|AUTO|OFF [, NO POPULATION]; Default (AUTO) when not given.</summary>
		public FulltextChangeTracking ChangeTracking
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				Element tracking = StatementWords.WordAfter(words, "CHANGE_TRACKING");
				if (tracking == null) return FulltextChangeTracking.Default;
				if (StatementWords.Is(tracking, "MANUAL")) return FulltextChangeTracking.Manual;
				if (StatementWords.Is(tracking, "AUTO")) return FulltextChangeTracking.Auto;
				if (StatementWords.Is(tracking, "OFF"))
					return StatementWords.Has(words, "NO", "POPULATION") ? FulltextChangeTracking.OffNoPopulation : FulltextChangeTracking.Off;
				return FulltextChangeTracking.Unknown;
			}
		}

		/// <summary>STOPLIST [=] OFF|SYSTEM|name; null when not given.</summary>
		public string Stoplist => StatementWords.TextAfter(StatementWords.Of(this), "STOPLIST");

		/// <summary>SEARCH PROPERTY LIST [=] name; null when not given.</summary>
		public string SearchPropertyList => StatementWords.TextAfter(StatementWords.Of(this), "SEARCH", "PROPERTY", "LIST");
	}

	[Serializable]
	public class FulltextStoplist : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.UnknownObject;

		public Name StoplistName => NewObjectNode;

		/// <summary>FROM SYSTEM STOPLIST.</summary>
		public bool FromSystemStoplist => StatementWords.Has(StatementWords.Of(this), "FROM", "SYSTEM", "STOPLIST");

		/// <summary>The [database.]stoplist of FROM; null for FROM SYSTEM STOPLIST or none.</summary>
		public Name FromStoplist => FromSystemStoplist ? null : StatementWords.NameAt(StatementWords.Of(this), StatementWords.After(StatementWords.Of(this), "FROM"));
	}

	[Serializable]
	public class Login : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Login;

		/// <summary>WITH PASSWORD, or FROM WINDOWS, CERTIFICATE, ASYMMETRIC KEY or EXTERNAL PROVIDER.</summary>
		public LoginSource Source
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				for (int i = 0; i < words.Count; i++)
				{
					string word = words[i].getText().ToUpperInvariant();
					if (word == "PASSWORD") return LoginSource.Password;
					if (word != "FROM" || i + 1 == words.Count) continue;
					switch (words[i + 1].getText().ToUpperInvariant())
					{
						case "WINDOWS": return LoginSource.Windows;
						case "CERTIFICATE": return LoginSource.Certificate;
						case "ASYMMETRIC": return LoginSource.AsymmetricKey;
						case "EXTERNAL": return LoginSource.ExternalProvider;
					}
				}
				return LoginSource.Unknown;
			}
		}
	}

	[Serializable]
	public class MessageType : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.MessageType;

		/// <summary>VALIDATION = NONE|EMPTY|WELL_FORMED_XML|VALID_XML [WITH SCHEMA COLLECTION name].</summary>
		public ValidationType ValidationType
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				Element validation = StatementWords.WordAfter(words, "VALIDATION");
				if (validation == null) return ValidationType.NotSpecified;
				if (StatementWords.Is(validation, "NONE")) return ValidationType.None;
				if (StatementWords.Is(validation, "EMPTY")) return ValidationType.Empty;
				if (StatementWords.Is(validation, "WELL_FORMED_XML")) return ValidationType.WellFormedXml;
				if (StatementWords.Is(validation, "VALID_XML"))
					return StatementWords.Has(words, "SCHEMA", "COLLECTION") ? ValidationType.ValidXmlWithSchemaCollection : ValidationType.ValidXml;
				return ValidationType.Unknown;
			}
		}

		/// <summary>The name of WITH SCHEMA COLLECTION; null when not given.</summary>
		public Name SchemaCollection => StatementWords.NameAt(StatementWords.Of(this), StatementWords.After(StatementWords.Of(this), "SCHEMA", "COLLECTION"));
	}

	[Serializable]
	public class PartitionFunction : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.PartitionFunction;

		/// <summary>RANGE LEFT or RIGHT.</summary>
		public PartitionRangeType RangeType
		{
			get
			{
				Element range = ChildElementNamed(StructureParserTokenTypes.PartitionRange);
				Element side = range == null ? null : range.getFirstChild();
				if (side == null) return PartitionRangeType.NotSpecified;
				if (side.Type == StructureParserTokenTypes.RIGHT) return PartitionRangeType.Right;
				return side.Type == StructureParserTokenTypes.LEFT ? PartitionRangeType.Left : PartitionRangeType.Unknown;
			}
		}

		/// <summary>The type in brackets after the function's name.</summary>
		public DataType.DataType InputParameterType => ChildElementNamed(StructureParserTokenTypes.PartitionDataType, StructureParserTokenTypes.DataType) as DataType.DataType;

		/// <summary>The boundary values of FOR VALUES (...), each an Expression; null when there is no list.</summary>
		public IList<Element> Expressions
		{
			get
			{
				Element values = ChildElementNamed(StructureParserTokenTypes.PartitionValues, StructureParserTokenTypes.ExpressionList);
				return values == null ? null : values.GetChildren();
			}
		}
	}

	[Serializable]
	public class PartitionScheme : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.PartitionScheme;

		/// <summary>The function of AS PARTITION function.</summary>
		public string PartitionFunctionName => NewObjectNames.IdentifierUnder(this, StructureParserTokenTypes.PartitionName);

		/// <summary>The filegroups of TO (...), in order.</summary>
		public IList<string> Filegroups
		{
			get
			{
				Element filegroups = ChildElementNamed(StructureParserTokenTypes.PartitionSchemeFilegroups);
				return filegroups == null ? new List<string>() : filegroups.GetChildren().Select(filegroup => Name.RemoveQuotesFromIdentifier(filegroup.getText())).ToList();
			}
		}

		/// <summary>ALL TO (filegroup).</summary>
		public bool IsAll => ChildElementNamed(StructureParserTokenTypes.Options, StructureParserTokenTypes.ALL) != null;
	}

	[Serializable]
	public class Procedure : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.StoredProcedure;

		/// <summary>A numbered procedure: name;number.</summary>
		public bool HasGroup
		{
			get
			{
				Element group = ChildElementNamed(StructureParserTokenTypes.ProcedureGroup);
				return group != null && group.getFirstChild() != null;
			}
		}

		public ProcedureParameterList Parameters => ChildElementNamed(StructureParserTokenTypes.ProcedureParameterList) as ProcedureParameterList;

		/// <summary>AS EXTERNAL NAME assembly.class.method of a CLR procedure; null for a T-SQL one.</summary>
		public Name ExternalName => NewObjectNames.NameUnder(this, StructureParserTokenTypes.ProcedureExternalName);

		public ProcedureOptions Options => NewObjectNames.ProcedureOptions(ChildElementNamed(StructureParserTokenTypes.Options));

		public ExecuteAsWhat ExecuteAsWhat => NewObjectNames.ExecuteAsWhat(ChildElementNamed(StructureParserTokenTypes.Options));

		public string ExecuteAsUser => NewObjectNames.ExecuteAsUser(ChildElementNamed(StructureParserTokenTypes.Options));
	}

	[Serializable]
	public class Queue : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Queue;

		/// <summary>The settings of WITH STATUS, RETENTION, ACTIVATION (...) and POISON_MESSAGE_HANDLING (...).</summary>
		public ComponentOptions Options
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				IList<Element> outside = StatementWords.Unbracketed(words);
				IList<Element> activation = StatementWords.Bracketed(words, "ACTIVATION");
				var options = ComponentOptions.None;
				if (!StatementWords.Is(StatementWords.WordAfter(outside, "STATUS"), "OFF")) options |= ComponentOptions.Enqueue;
				if (StatementWords.Is(StatementWords.WordAfter(outside, "RETENTION"), "ON")) options |= ComponentOptions.DisableRetention;
				if (StatementWords.Has(outside, "ACTIVATION") && !StatementWords.Is(StatementWords.WordAfter(activation, "STATUS"), "OFF"))
					options |= ComponentOptions.Activation;
				if (StatementWords.Has(activation, "MAX_QUEUE_READERS")) options |= ComponentOptions.MaxReaders;
				Element executeAs = StatementWords.WordAfter(activation, "EXECUTE", "AS");
				if (StatementWords.Is(executeAs, "OWNER")) options |= ComponentOptions.Owner;
				else if (StatementWords.Is(executeAs, "SELF")) options |= ComponentOptions.Dbo;
				else if (executeAs != null) options |= ComponentOptions.User;
				if (StatementWords.Is(StatementWords.WordAfter(StatementWords.Bracketed(words, "POISON_MESSAGE_HANDLING"), "STATUS"), "OFF"))
					options |= ComponentOptions.PoisonMessageHandling;
				return options;
			}
		}

		/// <summary>The user name of EXECUTE AS 'user_name'; null for SELF, OWNER or none.</summary>
		public string ExecuteAsUser
		{
			get
			{
				IList<Element> activation = StatementWords.Bracketed(StatementWords.Of(this), "ACTIVATION");
				return StatementWords.WordAfter(activation, "EXECUTE", "AS") is Constant ? StatementWords.TextAfter(activation, "EXECUTE", "AS") : null;
			}
		}

		/// <summary>MAX_QUEUE_READERS = n; 0 when not given.</summary>
		public int MaxQueueReaders
		{
			get
			{
				Element readers = StatementWords.WordAfter(StatementWords.Bracketed(StatementWords.Of(this), "ACTIVATION"), "MAX_QUEUE_READERS");
				int count;
				return readers != null && int.TryParse(readers.getText(), out count) ? count : 0;
			}
		}

		/// <summary>The filegroup of ON filegroup|DEFAULT; null when not given.</summary>
		public string Filegroup
		{
			get
			{
				IList<Element> outside = StatementWords.Unbracketed(StatementWords.Of(this));
				for (int i = 0; i + 1 < outside.Count; i++)
				{
					if (StatementWords.Is(outside[i], "ON") && (i == 0 || outside[i - 1].Type != StructureParserTokenTypes.EQUALS))
						return Name.RemoveQuotesFromIdentifier(outside[i + 1].getText());
				}
				return null;
			}
		}

		/// <summary>ACTIVATION's PROCEDURE_NAME; null when not given.</summary>
		public Name ProcedureName
		{
			get
			{
				IList<Element> activation = StatementWords.Bracketed(StatementWords.Of(this), "ACTIVATION");
				return StatementWords.NameAt(activation, StatementWords.After(activation, "PROCEDURE_NAME"));
			}
		}
	}

	[Serializable]
	public class RemoteServiceBinding : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.ServiceBinding;

		/// <summary>The service name of TO SERVICE 'service_name'.</summary>
		public string Service => StatementWords.TextAfter(StatementWords.Of(this), "TO", "SERVICE");

		/// <summary>WITH USER = user_name.</summary>
		public string UserName => StatementWords.TextAfter(StatementWords.Of(this), "USER");

		/// <summary>ANONYMOUS = ON.</summary>
		public bool Anonymous => StatementWords.Is(StatementWords.WordAfter(StatementWords.Of(this), "ANONYMOUS"), "ON");
	}

	[Serializable]
	public class Role : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Role;

		public string NewRoleName => NewObjectNode == null ? null : NewObjectNode.Object;
	}

	[Serializable]
	public class Route : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Route;

		public Constant ServiceName => StatementWords.WordAfter(StatementWords.Of(this), "SERVICE_NAME") as Constant;

		public Constant BrokerInstance => StatementWords.WordAfter(StatementWords.Of(this), "BROKER_INSTANCE") as Constant;

		public Constant Address => StatementWords.WordAfter(StatementWords.Of(this), "ADDRESS") as Constant;

		public Constant MirrorAddress => StatementWords.WordAfter(StatementWords.Of(this), "MIRROR_ADDRESS") as Constant;
	}

	[Serializable]
	public class SecurityPolicy : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.SecurityPolicy;

		/// <summary>WITH (STATE = ON|OFF); null when not given.</summary>
		public bool? WithState
		{
			get
			{
				Element state = ChildElementNamed(StructureParserTokenTypes.STATE);
				state = state == null ? null : state.getNextSibling();
				if (state != null && state.Type == StructureParserTokenTypes.EQUALS) state = state.getNextSibling();
				return state == null ? (bool?) null : StatementWords.Is(state, "ON");
			}
		}

		public bool NotForReplication => ChildElementNamed(StructureParserTokenTypes.NotForReplication) != null;

		/// <summary>The ADD FILTER|BLOCK PREDICATE clauses, in order.</summary>
		public IList<SecurityPredicateClause> SecurityPredicates =>
			GetChildren().Where(clause => clause.Type == StructureParserTokenTypes.AddFilterPredicateClause || clause.Type == StructureParserTokenTypes.AddBlockPredicateClause)
				.Select(clause => new SecurityPredicateClause(clause)).ToList();
	}

	[Serializable]
	public class Service : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Service;

		/// <summary>The queue of ON QUEUE [schema.]queue.</summary>
		public Name Queue => StatementWords.NameAt(StatementWords.Of(this), StatementWords.After(StatementWords.Of(this), "ON", "QUEUE"));

		/// <summary>The contracts in brackets after the queue; null when none are listed.</summary>
		public IList<string> Contracts
		{
			get
			{
				IList<Element> words = StatementWords.Of(this);
				int open = words.ToList().FindIndex(word => word.Type == StructureParserTokenTypes.LPAREN);
				if (open < 0) return null;
				return StatementWords.Split(StatementWords.BracketedAt(words, open)).Select(item => Name.RemoveQuotesFromIdentifier(item[0].getText())).ToList();
			}
		}
	}

	[Serializable]
	public class SpatialIndex : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.SpatialIndex;
	}

	[Serializable]
	public class Statistics : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Statistics;

		/// <summary>The table or view the statistics are on.</summary>
		public Name Table => NewObjectNames.NameUnder(this, StructureParserTokenTypes.StatisticsTable);

		/// <summary>The condition after WHERE; null without one.</summary>
		public Element FilterCondition => ChildElementNamed(StructureParserTokenTypes.StatisticsWhere)?.getFirstChild();
	}

	[Serializable]
	public class Table : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Table;

		/// <summary>ON partition_scheme (column): the scheme; null when the table is on a filegroup or has no ON.</summary>
		public string PartitionSchemeName => NewObjectNames.IdentifierUnder(this, StructureParserTokenTypes.OnPartition);

		/// <summary>The column of ON partition_scheme (column); null without one.</summary>
		public string PartitionColumnName
		{
			get
			{
				Element column = PartitionSchemeName == null ? null : (Element) ChildElementNamed(StructureParserTokenTypes.OnPartition).getFirstChild().getNextSibling();
				return column == null ? null : Name.RemoveQuotesFromIdentifier(column.getText());
			}
		}
	}

	[Serializable]
	public class User : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.User;

		public string NewUserName => NewObjectNode == null ? null : NewObjectNode.Object;

		/// <summary>FOR/FROM LOGIN, CERTIFICATE or ASYMMETRIC KEY, or WITHOUT LOGIN; NotSpecified without a clause.</summary>
		public CreateUserFrom CreateFrom
		{
			get
			{
				Element from = ChildElementNamed(StructureParserTokenTypes.CreateUserFrom);
				Element source = from == null ? null : from.getFirstChild();
				if (source == null) return Statements.CreateOrAlter.CreateUserFrom.NotSpecified;
				switch (source.Type)
				{
					case StructureParserTokenTypes.FromLogin: return Statements.CreateOrAlter.CreateUserFrom.Login;
					case StructureParserTokenTypes.FromCertificate: return Statements.CreateOrAlter.CreateUserFrom.Certificate;
					case StructureParserTokenTypes.FromAsymmetricKey: return Statements.CreateOrAlter.CreateUserFrom.AsymmetricKey;
					case StructureParserTokenTypes.WithoutLogin: return Statements.CreateOrAlter.CreateUserFrom.WithoutLogin;
					default: return Statements.CreateOrAlter.CreateUserFrom.Unknown;
				}
			}
		}

		/// <summary>The login, certificate or key the user is made from; null when none is named.</summary>
		public string CreateFromIdentifier
		{
			get
			{
				Element from = ChildElementNamed(StructureParserTokenTypes.CreateUserFrom);
				Element identifier = from == null || from.getFirstChild() == null ? null : from.getFirstChild().getFirstChild();
				return identifier == null ? null : Name.RemoveQuotesFromIdentifier(identifier.getText());
			}
		}

		/// <summary>WITH DEFAULT_SCHEMA = schema; null when not given.</summary>
		public string DefaultSchema => NewObjectNames.IdentifierUnder(this, StructureParserTokenTypes.CreateUserDefaultSchema);
	}

	[Serializable]
	public class View : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.View;

		/// <summary>WITH ENCRYPTION.</summary>
		public bool Encryption => HasAttribute("ENCRYPTION");

		/// <summary>WITH SCHEMABINDING.</summary>
		public bool SchemaBinding => HasAttribute("SCHEMABINDING");

		private bool HasAttribute(string attribute)
		{
			Element attributes = ChildElementNamed(StructureParserTokenTypes.ViewAttributes, StructureParserTokenTypes.IdentifierList);
			return attributes != null && attributes.GetChildren().Any(a => StatementWords.Is(a, attribute));
		}

		/// <summary>The SELECT after AS.</summary>
		public Select SelectExpression => ChildElementNamed(StructureParserTokenTypes.ViewSelect, StructureParserTokenTypes.SelectStatement, StructureParserTokenTypes.SELECT) as Select;
	}

	[Serializable]
	public class XmlIndex : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.XmlIndex;

		public bool IsPrimary => Type == StructureParserTokenTypes.CreatePrimaryXmlIndexStatement;

		/// <summary>PRIMARY, or the secondary kind of USING XML INDEX primary [FOR VALUE|PATH|PROPERTY|(path)].</summary>
		public XmlIndexType IndexType
		{
			get
			{
				if (IsPrimary) return XmlIndexType.Primary;
				Element kind = ChildElementNamed(StructureParserTokenTypes.XmlIndexUsing, StructureParserTokenTypes.FOR);
				kind = kind == null ? null : kind.getFirstChild();
				if (kind == null) return XmlIndexType.Secondary;
				if (kind.Type != StructureParserTokenTypes.Keyword) return XmlIndexType.SecondarySelective;
				if (StatementWords.Is(kind, "VALUE")) return XmlIndexType.SecondaryForValue;
				if (StatementWords.Is(kind, "PATH")) return XmlIndexType.SecondaryForPath;
				return StatementWords.Is(kind, "PROPERTY") ? XmlIndexType.SecondaryForProperty : XmlIndexType.Unknown;
			}
		}

		/// <summary>The primary index of USING XML INDEX; null for a primary index.</summary>
		public string PrimaryIndex => NewObjectNames.IdentifierUnder(this, StructureParserTokenTypes.XmlIndexUsing);

		/// <summary>The path of FOR (path) of a secondary selective index; null otherwise.</summary>
		public string SecondaryPathName
		{
			get
			{
				Element path = ChildElementNamed(StructureParserTokenTypes.XmlIndexUsing, StructureParserTokenTypes.FOR);
				return IndexType != XmlIndexType.SecondarySelective ? null : Name.RemoveQuotesFromIdentifier(path.getFirstChild().getText());
			}
		}

		/// <summary>The xml column in brackets after the table.</summary>
		public string IndexColumn => ColumnOf(this);

		/// <summary>The xml column of an XML index or a selective XML index.</summary>
		internal static string ColumnOf(Element index)
		{
			Element target = index.ChildElementNamed(StructureParserTokenTypes.XmlIndexObject);
			Element column = target == null || target.getFirstChild() == null ? null : target.getFirstChild().getNextSibling();
			return column == null ? null : Name.RemoveQuotesFromIdentifier(column.getText());
		}
	}

	[Serializable]
	public class XmlSchemaCollection : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.XmlSchemaCollection;

		/// <summary>The expression after AS.</summary>
		public Expression SchemaExpression => ChildElementNamed(StructureParserTokenTypes.XmlSchema) == null ? null : ChildElementNamed(StructureParserTokenTypes.XmlSchema).getFirstChild() as Expression;
	}

	/// <summary>CREATE [UNIQUE] [CLUSTERED|NONCLUSTERED] INDEX name ON table (columns) ..., or an index inside CREATE TABLE.</summary>
	[Serializable]
	public class Index : CreateIndex
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => false;

		public override SqlObjectType NewObjectType => SqlObjectType.Index;

		public string NewIndexName => NewObjectNode == null ? null : NewObjectNode.Object;

		/// <summary>The key columns in ( ) after ON table; null when none are given.</summary>
		public IEnumerable<General.IOrderedColumn> Columns => ChildElementNamed(StructureParserTokenTypes.IndexOn, StructureParserTokenTypes.OrderedColumnList) as General.OrderedColumnList;

		/// <summary>The condition after WHERE of a filtered index; null without one.</summary>
		public Element FilterCondition => ChildElementNamed(StructureParserTokenTypes.IndexOn, StructureParserTokenTypes.IndexWhere)?.getFirstChild();

		/// <summary>The table or view the index is on: the Name after the index's own.</summary>
		public override Name IndexObject
		{
			get
			{
				bool seenOwnName = false;
				foreach (Element child in GetChildren())
				{
					foreach (Element candidate in new[] { child }.Concat(child.GetChildren()))
					{
						Name name = candidate as Name;
						if (name == null) continue;
						if (seenOwnName) return name;
						seenOwnName = true;
						break;
					}
				}
				return null;
			}
		}

		/// <summary>The WITH (...) options; an empty node when none were given.</summary>
		protected override Element OptionsObject
		{
			get { return ChildElementNamed(StructureParserTokenTypes.Options) ?? new Element(); }
		}
	}

	/// <summary>CREATE or ALTER FUNCTION; a table-valued one when it returns a table.</summary>
	[Serializable]
	public class Function : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public ProcedureParameterList Parameters => ChildElementNamed(StructureParserTokenTypes.ProcedureParameterList) as ProcedureParameterList;

		/// <summary>AS EXTERNAL NAME assembly.class.method of a CLR function; null for a T-SQL one.</summary>
		public Name ExternalName => NewObjectNames.NameUnder(this, StructureParserTokenTypes.ProcedureExternalName);

		/// <summary>RETURNS type of a scalar function; null for a table-valued one.</summary>
		public DataType.DataType ReturnType => ChildElementNamed(StructureParserTokenTypes.FunctionReturns, StructureParserTokenTypes.DataType) as DataType.DataType;

		/// <summary>RETURNS @table TABLE (...): the columns of a multi-statement table-valued function.</summary>
		public Tables.TablePropertyList ReturnTableDefinition =>
			ChildElementNamed(StructureParserTokenTypes.FunctionReturns, StructureParserTokenTypes.FunctionReturnsTable, StructureParserTokenTypes.FunctionTableProperties) as Tables.TablePropertyList;

		/// <summary>Scalar; Table for RETURNS @table TABLE (...); InlineFunction for RETURNS TABLE AS RETURN.</summary>
		public FunctionType FunctionType
		{
			get
			{
				Element returnsTable = ChildElementNamed(StructureParserTokenTypes.FunctionReturns, StructureParserTokenTypes.FunctionReturnsTable);
				if (returnsTable == null) return FunctionType.ScalarFunction;
				Element variable = returnsTable.ChildElementNamed(StructureParserTokenTypes.FunctionTableVariable);
				return variable != null && variable.getFirstChild() != null ? FunctionType.TableFunction : FunctionType.InlineFunction;
			}
		}

		/// <summary>The AS RETURN (SELECT ...) of an inline table-valued function; an empty node for other functions.</summary>
		public Element ReturnSelectElement => ChildElementNamed(StructureParserTokenTypes.FunctionReturnSelect) ?? new Element();

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType
		{
			get
			{
				foreach (Element child in GetChildren())
				{
					if (child is Variables.FunctionReturnsTable) return SqlObjectType.TableFunction;
					foreach (Element grandChild in child.GetChildren())
						if (grandChild is Variables.FunctionReturnsTable || grandChild.Type == StructureParserTokenTypes.TABLE)
							return SqlObjectType.TableFunction;
				}
				return SqlObjectType.ScalarFunction;
			}
		}
	}

	/// <summary>CREATE SCHEMA.</summary>
	[Serializable]
	public class Schema : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Schema;

		public string NewSchemaName => NewObjectNode == null ? null : NewObjectNode.Object;

		/// <summary>The CREATE TABLE, CREATE VIEW, GRANT... statements written inside CREATE SCHEMA; null when there are none.</summary>
		public IList<Element> Statements
		{
			get
			{
				Element statements = ChildElementNamed(StructureParserTokenTypes.SchemaStatements);
				Element inner = statements == null ? null : statements.ChildElementNamed(StructureParserTokenTypes.SchemaStatements);
				return inner == null ? null : inner.GetChildren();
			}
		}
	}

	/// <summary>CREATE [ASYMMETRIC|SYMMETRIC] KEY.</summary>
	[Serializable]
	public class Key : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType =>
			Type == StructureParserTokenTypes.CreateAsymmetricKeyStatement ? SqlObjectType.AsymmetricKey : SqlObjectType.SymmetricKey;
	}

	/// <summary>CREATE or ALTER TRIGGER: its name, then the table or view it is on.</summary>
	[Serializable]
	public class Trigger : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Trigger;

		/// <summary>The events or event groups of a DDL trigger (CREATE_TABLE, DDL_LOGIN_EVENTS...).</summary>
		public string[] GetDdlEvents()
		{
			Element events = ChildElementNamed(StructureParserTokenTypes.TriggerEvents);
			return events == null ? new string[0] : events.GetChildren().Select(e => e.getText()).ToArray();
		}

		/// <summary>EXTERNAL NAME assembly.class.method of a CLR trigger; null for a T-SQL one.</summary>
		public Name ExternalName => NewObjectNames.NameUnder(this, StructureParserTokenTypes.TriggerExternalName);

		public TriggerOptions Options => NewObjectNames.TriggerOptions(this);

		public ExecuteAsWhat ExecuteAsWhat => NewObjectNames.ExecuteAsWhat(ChildElementNamed(StructureParserTokenTypes.Options));

		public string ExecuteAsUser => NewObjectNames.ExecuteAsUser(ChildElementNamed(StructureParserTokenTypes.Options));

		/// <summary>A trigger on a table or view; database and server (DDL) triggers are on neither.</summary>
		public bool IsDMLTrigger => TriggerTable != null;

		/// <summary>The table or view the trigger is on: the Name after ON; null for ON DATABASE and ON ALL SERVER.</summary>
		public Name TriggerTable => NewObjectNames.NameUnder(this, StructureParserTokenTypes.TriggerOnWhat);
	}

	/// <summary>A CONTRACT message: its type and who sends it.</summary>
	[Serializable]
	public class ContractSentBy : Element
	{
	}

	/// <summary>A column of a fulltext index: column_name [TYPE COLUMN type_column_name] [LANGUAGE language_term].</summary>
	[Serializable]
	public class FulltextColumn : Element
	{
		public string ColumnName => getFirstChild() == null ? null : Name.RemoveQuotesFromIdentifier(getFirstChild().getText());

		public string TypeColumn => StatementWords.TextAfter(GetChildren(), "TYPE", "COLUMN");

		/// <summary>The LANGUAGE term, a number or a string; null when not given.</summary>
		public Constant Language => StatementWords.WordAfter(GetChildren(), "LANGUAGE") as Constant;
	}

	/// <summary>ALTER TABLE ... ENABLE|DISABLE TRIGGER.</summary>
	public class AlterTableTrigger : AlterCommand
	{
	}

	/// <summary>ALTER TABLE ... SWITCH.</summary>
	public class AlterTableSwitch : AlterCommand
	{
	}

	/// <summary>An item dropped by ALTER TABLE ... DROP: a column or a constraint.</summary>
	public abstract class AlterTableDropItem : AlterCommand
	{
	}

	/// <summary>DATA_COMPRESSION = option, for one partition number (0 for all).</summary>
	public sealed class DataCompressionOption
	{
		public DataCompressionOption(Element option, int partition)
		{
			Option = option;
			Partition = partition;
		}

		public Element Option { get; }

		public int Partition { get; }

		public string Compression
		{
			get
			{
				Element value = Option == null ? null : Option.getFirstChild();
				return value == null ? (Option == null ? null : Option.getText()) : value.getText();
			}
		}

		/// <summary>The words under the option, in order.</summary>
		private List<Element> Words
		{
			get
			{
				var words = new List<Element>();
				var pending = new Stack<Element>();
				if (Option != null) foreach (Element child in Option.GetChildren().Reverse()) pending.Push(child);
				while (pending.Count > 0)
				{
					Element word = pending.Pop();
					words.Add(word);
					foreach (Element child in word.GetChildren().Reverse()) pending.Push(child);
				}
				return words;
			}
		}

		/// <summary>NONE, ROW, PAGE, COLUMNSTORE or COLUMNSTORE_ARCHIVE; None when no value is read.</summary>
		public DataCompressionValue CompressionType
		{
			get
			{
				DataCompressionValue value;
				foreach (Element word in Words)
				{
					string text = word.getText() ?? string.Empty;
					if (text.Length > 0 && char.IsLetter(text[0]) && Enum.TryParse(text.Replace("_", string.Empty), true, out value)) return value;
				}
				return DataCompressionValue.None;
			}
		}

		/// <summary>The partition given, and those of ON PARTITIONS (n, m TO k, ...); empty for all partitions.</summary>
		public IList<int> PartitionNumbers
		{
			get
			{
				var numbers = new List<int>();
				if (Partition > 0) numbers.Add(Partition);
				List<Element> words = Words;
				int start = words.FindIndex(word => word.Type == StructureParserTokenTypes.PARTITIONS);
				for (int i = start + 1; start >= 0 && i < words.Count && words[i].Type != StructureParserTokenTypes.RPAREN; i++)
				{
					int first, last;
					if (!int.TryParse(words[i].getText(), out first)) continue;
					last = first;
					if (i + 2 < words.Count && StatementWords.Is(words[i + 1], "TO") && int.TryParse(words[i + 2].getText(), out last)) i += 2;
					for (int number = first; number <= last; number++) numbers.Add(number);
				}
				return numbers;
			}
		}
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>The settings of CREATE QUEUE that Queue.Options reads.</summary>
	[Flags]
	public enum ComponentOptions
	{
		None = 0,
		/// <summary>STATUS = ON, also when STATUS is not given.</summary>
		Enqueue = 1,
		/// <summary>Set for RETENTION = ON: the folder reader takes it as retention on.</summary>
		DisableRetention = 2,
		/// <summary>ACTIVATION (...) without STATUS = OFF.</summary>
		Activation = 4,
		MaxReaders = 8,
		/// <summary>EXECUTE AS OWNER.</summary>
		Owner = 16,
		/// <summary>EXECUTE AS SELF, taken as dbo.</summary>
		Dbo = 32,
		/// <summary>EXECUTE AS 'user_name'.</summary>
		User = 64,
		/// <summary>Set for POISON_MESSAGE_HANDLING (STATUS = OFF).</summary>
		PoisonMessageHandling = 128
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>FILTER or BLOCK, by the names of the model's PredicateType.</summary>
	public enum SecurityPredicateType
	{
		Filter,
		Block
	}

	/// <summary>The operation a BLOCK predicate blocks, by the names of the model's BlockDmlOperation.</summary>
	public enum SecurityPredicateBlockOperation
	{
		None,
		AfterInsert,
		AfterUpdate,
		BeforeUpdate,
		BeforeDelete
	}

	/// <summary>ADD FILTER|BLOCK PREDICATE function(arguments) ON table [AFTER|BEFORE operation] of a security policy.</summary>
	public sealed class SecurityPredicateClause
	{
		private readonly Element m_Clause;

		public SecurityPredicateClause(Element clause)
		{
			m_Clause = clause;
		}

		private Name FunctionNameNode => m_Clause.ChildElementNamed(StructureParserTokenTypes.Function, StructureParserTokenTypes.ObjectName) as Name;

		/// <summary>The function's name as written, its parts joined by dots.</summary>
		public string FunctionName => FunctionNameNode == null ? null : string.Concat(FunctionNameNode.GetChildren().Select(part => part.getText()));

		/// <summary>The function's arguments.</summary>
		public Element FunctionArguments => m_Clause.ChildElementNamed(StructureParserTokenTypes.Function, StructureParserTokenTypes.Parameters);

		private Name Table => m_Clause.ChildElementNamed(StructureParserTokenTypes.ObjectName) as Name;

		public string TableSchema => Table == null ? null : Table.Schema;

		public string TableName => Table == null ? null : Table.Object;

		public SecurityPredicateType PredicateType =>
			m_Clause.Type == StructureParserTokenTypes.AddBlockPredicateClause ? SecurityPredicateType.Block : SecurityPredicateType.Filter;

		/// <summary>AFTER INSERT|UPDATE or BEFORE UPDATE|DELETE; None when not given.</summary>
		public SecurityPredicateBlockOperation BlockDmlOperation
		{
			get
			{
				IList<Element> words = m_Clause.GetChildren();
				int when = words.ToList().FindIndex(word => StatementWords.Is(word, "AFTER") || StatementWords.Is(word, "BEFORE"));
				SecurityPredicateBlockOperation operation;
				if (when < 0 || when + 1 >= words.Count) return SecurityPredicateBlockOperation.None;
				return Enum.TryParse(words[when].getText() + words[when + 1].getText(), true, out operation) ? operation : SecurityPredicateBlockOperation.None;
			}
		}
	}
}

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.SelectiveXmlIndex
{
	[Serializable]
	public class SelectiveXmlIndex : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.SelectiveXmlIndex;

		/// <summary>The xml column in brackets after the table.</summary>
		public string IndexColumn => XmlIndex.ColumnOf(this);

		/// <summary>The paths of FOR (...), in script order.</summary>
		public IEnumerable<SelectiveXmlIndexPath> Paths => Listed(StructureParserTokenTypes.SelectiveXmlIndexPathList, StructureParserTokenTypes.SelectiveXmlIndexPath).Select(path => new SelectiveXmlIndexPath(path));

		/// <summary>The namespaces of WITH XMLNAMESPACES (...); none when not given.</summary>
		public IEnumerable<SelectiveXmlIndexNamespace> Namespaces => Listed(StructureParserTokenTypes.SelectiveXmlIndexNamespaceList, StructureParserTokenTypes.SelectiveXmlIndexNamespace).Select(ns => new SelectiveXmlIndexNamespace(ns));

		private IEnumerable<Element> Listed(int listType, int itemType)
		{
			Element list = ChildElementNamed(listType);
			return list == null ? Enumerable.Empty<Element>() : list.GetChildren().Where(item => item.Type == itemType);
		}
	}

	/// <summary>
	/// One path of a selective XML index: name = 'path' [AS XQUERY ['type' [MAXLENGTH (n)] | 'node()'] | AS SQL type]
	/// [SINGLETON]. The parser gives each clause a slot of its own, empty when the clause is not given.
	/// </summary>
	public sealed class SelectiveXmlIndexPath
	{
		private readonly Element m_Path;

		public SelectiveXmlIndexPath(Element path)
		{
			m_Path = path;
		}

		private Element Slot(int type)
		{
			Element slot = m_Path.ChildElementNamed(type);
			return slot == null ? null : slot.getFirstChild() as Element;
		}

		public string PathName => Name.RemoveQuotesFromIdentifier(m_Path.getFirstChild().getText());

		/// <summary>The path without its quotes.</summary>
		public string Path => ((Constant) m_Path.getFirstChild().getNextSibling()).StringValue;

		public bool IsSql => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathIsSql) != null;

		/// <summary>AS XQUERY may be left out: a path that is not AS SQL is an XQuery path.</summary>
		public bool IsXquery => !IsSql;

		public bool HasXqueryTypeDescription => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathXqueryTypeDescription) != null;

		public string XqueryTypeDescription => HasXqueryTypeDescription ? ((Constant) Slot(StructureParserTokenTypes.SelectiveXmlIndexPathXqueryTypeDescription)).StringValue : null;

		public bool HasXqueryMaxLength => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathXqueryMaxLength) != null;

		public int XqueryMaxLength => HasXqueryMaxLength ? int.Parse(Slot(StructureParserTokenTypes.SelectiveXmlIndexPathXqueryMaxLength).getText()) : 0;

		/// <summary>The 'node()' hint.</summary>
		public bool IsNodeHint => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathXqueryIsNode) != null;

		public bool IsSingleton => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathIsSingleton) != null;

		/// <summary>The type after AS SQL; null for an XQuery path.</summary>
		public DataType.DataType SqlType => Slot(StructureParserTokenTypes.SelectiveXmlIndexPathSqlType) as DataType.DataType;
	}

	/// <summary>'uri' AS prefix, or DEFAULT 'uri' (no prefix), of a selective XML index's WITH XMLNAMESPACES.</summary>
	public sealed class SelectiveXmlIndexNamespace
	{
		private readonly Element m_Namespace;

		public SelectiveXmlIndexNamespace(Element ns)
		{
			m_Namespace = ns;
		}

		public string Uri => ((Constant) m_Namespace.getFirstChild()).StringValue;

		/// <summary>Null for the DEFAULT namespace.</summary>
		public string Prefix => m_Namespace.getFirstChild().getNextSibling() == null ? null : Name.RemoveQuotesFromIdentifier(m_Namespace.getFirstChild().getNextSibling().getText());
	}
}
