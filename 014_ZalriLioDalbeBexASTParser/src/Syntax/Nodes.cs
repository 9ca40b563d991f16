using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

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

		/// <summary>The value after "keyword =" among the children of a statement's Generic part (WITH DEFAULT_SCHEMA = s); null when not given.</summary>
		internal static string GenericOption(Element statement, string keyword)
		{
			Element part = statement.ChildElementNamed(StructureParserTokenTypes.Generic);
			IList<Element> words = part == null ? new List<Element>() : part.GetChildren();
			for (int i = 0; i + 2 < words.Count; i++)
			{
				if (words[i].getText().Equals(keyword, StringComparison.OrdinalIgnoreCase) && words[i + 1].Type == StructureParserTokenTypes.EQUALS)
					return Name.RemoveQuotesFromIdentifier(words[i + 2].getText());
			}
			return null;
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

	[Serializable]
	public class ApplicationRole : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.ApplicationRole;

		/// <summary>WITH DEFAULT_SCHEMA = schema; null when not given.</summary>
		public string DefaultSchema => NewObjectNames.GenericOption(this, "DEFAULT_SCHEMA");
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
					if (words.Count == 3 && words[0].getText().Equals("MEMORY_OPTIMIZED", StringComparison.OrdinalIgnoreCase))
						return words[2].getText().Equals("ON", StringComparison.OrdinalIgnoreCase);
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
	}

	[Serializable]
	public class FulltextIndex : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Index;
	}

	[Serializable]
	public class FulltextStoplist : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.UnknownObject;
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
				Element part = ChildElementNamed(StructureParserTokenTypes.Generic);
				IList<Element> words = part == null ? new List<Element>() : part.GetChildren();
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
	}

	[Serializable]
	public class PartitionFunction : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.PartitionFunction;
	}

	[Serializable]
	public class PartitionScheme : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.PartitionScheme;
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
	}

	[Serializable]
	public class RemoteServiceBinding : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.ServiceBinding;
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
	}

	[Serializable]
	public class SecurityPolicy : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.SecurityPolicy;
	}

	[Serializable]
	public class Service : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.Service;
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
			return attributes != null && attributes.GetChildren().Any(a => a.getText().Equals(attribute, StringComparison.OrdinalIgnoreCase));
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
	}

	[Serializable]
	public class XmlSchemaCollection : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.XmlSchemaCollection;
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

		public ProcedureOptions Options => NewObjectNames.ProcedureOptions(ChildElementNamed(StructureParserTokenTypes.Options));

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

	/// <summary>A column of a fulltext index.</summary>
	[Serializable]
	public class FulltextColumn : Element
	{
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
	}
}
