using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Variables
{
	/// <summary>
	/// Each Variable needs a row in the DECLARE statement, and this class is
	/// the class for each one of them.
	/// </summary>
	public sealed class DeclareVariable : Element, IVariableDeclaration
	{
		/// <summary>
		/// Variables are set up differently, so we override SetProperties
		/// here to accommodate, before deferring to the standard
		/// implementation.
		/// </summary>
		/// <param name="caseSensitive"></param>
		protected override void SetProperties(bool caseSensitive)
		{
			// The property is applied from the tree root along the Right axis with Replace,
			// presumably so later statements see this declaration and a redeclaration of the same
			// name overrides the earlier one.
			VariableProperty prop = new VariableProperty(VariableName, caseSensitive);

			Element root = this;
			// Climbs to the outermost element; a detached node applies to itself.
			while (root.Parent != null)
				root = root.Parent;

			root.ApplyProperty(prop, PropertyAxis.Right, PropertyConflict.Replace, this);

			base.SetProperties(caseSensitive);
		}

		public VariableType VariableType
		{
			get
			{
                // The second child holds the type wrapper: DataType, Table or Cursor.
                AST typeDef = this.getFirstChild().getNextSibling();
                switch (typeDef.Type)
                {
                    case TSQLTokenTypes.DataType:
                        return VariableType.Scalar;
                    case TSQLTokenTypes.Table:
                        return VariableType.Table;
                    case TSQLTokenTypes.Cursor:
                        return VariableType.Cursor;
                }
                // Any other wrapper type is treated as a parse error rather than defaulting.
                throw new InvalidOperationException("Found a DECLARE statement with a variable of an unknown type");
            }
		}

		/// <summary>
		/// Variable Name (with the @ sign in front.)
		/// </summary>
		public string VariableName
		{
			// The first child wraps the name token, so the text is taken one level down.
			get { return this.getFirstChild().getFirstChild().getText(); }
		}

		/// <summary>
		/// Return <code>null</code> if there is no Data Type, as there isn't
		/// if the variable is -say- a tablevariable.
		/// 
		/// Otherwise you can use this to access the data type.
		/// </summary>
		public DataType.DataType DataType
		{
			get
			{
				Element variableType = this.getFirstChild().getNextSibling();
                if (variableType.Type == TSQLTokenTypes.DataType)
					return (DataType.DataType)variableType.getFirstChild();
			    return null;
			}
		}

		/// <summary>
		/// Gives you access to the assignment to the variable, if there is one.
		/// </summary>
		public Element Assignment
		{
			get
			{
				// The third child is the initial value; null when there is no assignment.
				return this.getFirstChild().getNextSibling().getNextSibling();
			}
		}

		/// <summary>
		/// If the variable is a Table Variable then you can use this to list the
		/// Attributes of the table (initial inline constraints etc.)
		/// </summary>
		public Tables.TablePropertyList TableProperties
		{
			get
			{
				Element variableType = this.getFirstChild().getNextSibling();
                if (variableType.Type == TSQLTokenTypes.Table)
                    return (Tables.TablePropertyList)variableType.getFirstChild();
                return null;
            }
		}
    }
}
