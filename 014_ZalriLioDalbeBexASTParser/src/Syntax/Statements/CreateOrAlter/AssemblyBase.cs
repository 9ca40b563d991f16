/*
 * Shared base for CREATE and ALTER ASSEMBLY statements. The first child wraps the assembly Name,
 * and subclasses supply the permission set and the expression list. CheckStructure requires that
 * Name to be present and every expression to be an Expression, which lets NewObjectNode and
 * NewAssemblyName cast without further checks. IsAlter is decided by the node's rule type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public abstract class AssemblyBase : CreateOrAlterStatement
	{
		public override AST CheckStructure()
		{
			var baseExplanation = base.CheckStructure();
			if (baseExplanation != null)
				return baseExplanation;

			var optionalName = getFirstChild();
			if (!(optionalName.getFirstChild() is Name))
				return this;

			var expressions = Expressions;
			// A null expression list is accepted; only an entry that is not an Expression fails.
			if (expressions != null && expressions.Any(e => !(e is Expression)))
				return this;

			return null;
		}

		public override Name NewObjectNode
		{
			get
			{
				return (Name) getFirstChild().getFirstChild();
			}
		}

		public override SqlObjectType NewObjectType
		{
			get
			{
				return SqlObjectType.Assembly;
			}
		}

		public override bool IsAlter
		{
			get
			{
				return Type == ANTLRASTTokenTypes.RULE_alter_assembly;
			}
		}

        /// <summary>
        /// The name of the assembly.
        /// </summary>
        public string NewAssemblyName
        {
            get { return ((Name)getFirstChild().getFirstChild()).Object; }
        }

        public abstract AssemblyPermissionSet PermissionSet { get;}
        public abstract ICollection<Element> Expressions { get; }
	}
}
