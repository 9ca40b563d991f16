using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Variables
{
	/// <summary>
	/// Variable with attached Table declaration.
	/// </summary>
	public sealed class FunctionReturnsTable : Element
	{
		/// <summary>
		/// Customise how VariableProperty gets created, but otherwise
		/// rely on the base class to do the work.
		/// </summary>
		/// <param name="caseSensitive"></param>
		protected override void SetProperties(bool caseSensitive)
		{
			// Without a named return variable nothing is spread, but base processing still runs.
			if (Variable != null)
			{
				VariableProperty prop = new VariableProperty(Variable, caseSensitive);

				Element root = this;
				// The variable is scoped to the nearest enclosing Function and reaches its
				// children only; outside any Function it is not applied.
				while (root != null && !(root is Function))
					root = root.Parent;

				if (root != null)
					root.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Replace, this);
			}
			base.SetProperties(caseSensitive);
		}

		public string Variable
		{
			get
			{
                // Both levels are checked, so a missing name wrapper yields null instead of
                // throwing.
                if (this.getFirstChild() != null && this.getFirstChild().getFirstChild() != null)
                    return this.getFirstChild().getFirstChild().getText();
			    return null;
			}
		}

		/// <summary>
		/// Returns the embedded table declaration
		/// </summary>
		public Tables.TablePropertyList TableProperties
		{
			get
			{
                if (this.getFirstChild() != null && this.getFirstChild().getNextSibling() != null)
                    return this.getFirstChild().getNextSibling() as Tables.TablePropertyList;
			    return null;
			}
		}
	}
}
