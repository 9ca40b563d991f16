/*
 * Models one argument of an EXEC call, which has exactly three children: a K_EXEC_TYPESET node
 * holding the optional @name, a K_EXEC_OPTION node holding the value, and an Options node holding
 * flags such as OUTPUT. CheckStructure enforces this shape and requires a value kind other than
 * zero, so the accessors can walk fixed positions. ValueElement unwraps the value, and
 * ParameterType, VariableValue, ConstantValue and IdentifierValue all read through it.
 */
using antlr.collections;
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public sealed class ExecuteProcedureParameter : Element
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{

				AST Exec_TypeSet = getFirstChild();
				if (Exec_TypeSet == null) return this;
				AST Exec_Option = Exec_TypeSet.getNextSibling();
				if (Exec_Option == null) return this;
				AST Exec_End = Exec_Option.getNextSibling();
				if (Exec_End == null) return this;
				if (Exec_End.getNextSibling() != null) return this;

				if (Exec_TypeSet.Type != ZalriLioTSqlParser.K_EXEC_TYPESET) return this;
				if (Exec_TypeSet.getFirstChild() != null)
					if (!(Exec_TypeSet.getFirstChild() is Variable)) return this;
				if (Exec_Option.Type != ZalriLioTSqlParser.K_EXEC_OPTION) return this;

				// A ParameterType whose numeric value is zero marks the argument as malformed;
				// computing it also exercises ValueElement.
				if ((int) ParameterType == 0) return this;

				if (Exec_End.Type != StructureParserTokenTypes.Options) return this;
			}
			return ret;
		}

		public Variable ParameterName
		{
			// Null for a positional argument, where the TYPESET node has no child.
			get { return (Variable)getFirstChild().getFirstChild(); }
		}

		/// <summary>
		/// Looks through an Expression wrapper and a unary one, so -5 is read as the constant 5.
		/// </summary>
		private Element ValueElement
		{
			get
			{
				// Example: "-5" is stored as an Expression, wrapping a Unary, wrapping Constant 5.
				// The Expression is stepped into, then the Unary, and Constant 5 is returned, so
				// the sign is dropped; UnaryValue reads the raw node instead.
				AST valueSet = getFirstChild().getNextSibling().getFirstChild();
				// An Expression holding one node is read as that node.
				if (valueSet is Expression && valueSet.getFirstChild() != null && valueSet.getFirstChild().getNextSibling() == null)
					valueSet = valueSet.getFirstChild();
				Unary containedUnary = valueSet as Unary;
				if (containedUnary != null)
				{
					// Only the first operand of the unary node is kept.
					valueSet = containedUnary.AppliesTo[0];
				}
				return (Element) valueSet;
			}
		}

		public ProcedureParameterType ParameterType
		{
			get
			{
				Element value = ValueElement;
				switch (value.Type)
				{
					case ZalriLioTSqlParser.K_VARIABLE: return ProcedureParameterType.Variable;
					case ZalriLioTSqlParser.K_KEYWORD_DEFAULT: return ProcedureParameterType.Default;
					case ZalriLioTSqlParser.TK_IDENTIFIER: return ProcedureParameterType.Identifier;
					case ZalriLioTSqlParser.K_NUMBER: return ProcedureParameterType.Constant;
					default:
						if (value is Constant) return ProcedureParameterType.Constant;
						return ProcedureParameterType.Unknown;
				}
			}
		}

		public Variable VariableValue => ValueElement as Variable;

		public Constant ConstantValue => ValueElement as Constant;

		public string IdentifierValue
		{
			get
			{
				Element value = ValueElement;
				// Returns the identifier text passed through Name.RemoveQuotesFromIdentifier, and
				// null for any other kind of value.
				if (value.Type == ZalriLioTSqlParser.TK_IDENTIFIER)
				{
					return Name.RemoveQuotesFromIdentifier(value.getText());
				}
				return null;
			}
		}

		public Unary UnaryValue => getFirstChild().getNextSibling().getFirstChild() as Unary;

		public bool Output
		{
			get
			{
				// Either OUTPUT or OUT among the third child's children marks the argument as
				// output.
				foreach (Element child in getFirstChild().getNextSibling().getNextSibling().GetChildren())
				{
					if (child.Type == ZalriLioTSqlParser.K_OUTPUT || child.Type == ZalriLioTSqlParser.K_OUT) 
						return true;
				}
				return false;
			}
		}
	}
}
