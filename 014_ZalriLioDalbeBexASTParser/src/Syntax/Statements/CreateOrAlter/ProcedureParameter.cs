using System;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/// <summary>
	/// One parameter of a procedure, function or aggregate, as the parser builds it: the name, the
	/// data type, the default value and the options (OUTPUT, READONLY), each under its own node.
	/// </summary>
	public sealed class ProcedureParameter : Element
	{
		private const int ProcParamNameType = 192;
		private const int ProcParamDataTypeType = 193;
		private const int ProcParamDefaultValueType = 194;

		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				AST name = getFirstChild();
				if (name == null || name.Type != ProcParamNameType) return this;
				AST dataType = name.getNextSibling();
				if (dataType == null || dataType.Type != ProcParamDataTypeType) return this;
				AST defaultValue = dataType.getNextSibling();
				if (defaultValue == null || defaultValue.Type != ProcParamDefaultValueType) return this;
				AST options = defaultValue.getNextSibling();
				if (options == null || options.Type != StructureParserTokenTypes.Options) return this;
			}
			return ret;
		}

		/// <summary>The parameter's name (the variable token).</summary>
		public Element Name
		{
			get { return (Element) getFirstChild().getFirstChild(); }
		}

		/// <summary>The declared data type.</summary>
		public DataType.DataType DataType
		{
			get { return getFirstChild().getNextSibling().getFirstChild() as DataType.DataType; }
		}

		/// <summary>The default value as written, or null when the parameter has none.</summary>
		public string DefaultValue
		{
			get
			{
				AST value = getFirstChild().getNextSibling().getNextSibling().getFirstChild();
				if (value == null) return null;
				var text = new System.Text.StringBuilder();
				for (AST part = value; part != null; part = part.getNextSibling())
					text.Append(part.getText());
				return text.ToString();
			}
		}

		/// <summary>OUTPUT or OUT among the options.</summary>
		public bool IsOutput
		{
			get
			{
				foreach (Element option in Options.GetChildren())
				{
					if (StatementWords.Is(option, "OUTPUT") || StatementWords.Is(option, "OUT")) return true;
				}
				return false;
			}
		}

		/// <summary>The options after the type and default (OUTPUT, OUT, READONLY).</summary>
		public Element Options
		{
			get { return (Element) getFirstChild().getNextSibling().getNextSibling().getNextSibling(); }
		}
	}
}
