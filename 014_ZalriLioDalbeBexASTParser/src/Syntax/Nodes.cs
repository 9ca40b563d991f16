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
	}

	[Serializable]
	public class View : CreateOrAlterStatement
	{
		public override Name NewObjectNode => NewObjectNames.Find(this);

		public override bool IsAlter => NewObjectNames.IsAlter(Type);

		public override SqlObjectType NewObjectType => SqlObjectType.View;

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

		/// <summary>A trigger on a table or view; database and server (DDL) triggers are on neither.</summary>
		public bool IsDMLTrigger => TriggerTable != null;

		/// <summary>The table or view the trigger is on: the second Name of the statement.</summary>
		public Name TriggerTable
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
