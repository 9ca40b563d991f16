/*
 * Models an assembly file clause: a source expression, optionally followed by a string constant
 * that gives the file name.
 */
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AssemblyFile : Element
    {
		/// <summary>
		/// Valid shapes are a single Expression child, or an Expression followed by a Constant
		/// whose type includes the StringValue flag. A third child fails.
		/// </summary>
		public override AST CheckStructure()
		{
			var baseExplanation = base.CheckStructure();
			if (baseExplanation != null)
				return baseExplanation;

			var assemblySource = getFirstChild();
			if (assemblySource == null)
				return this;

			var assemblyFileName = assemblySource.getNextSibling();
			if (assemblyFileName != null && assemblyFileName.getNextSibling() != null)
				return this;

			if (!(assemblySource is Expression))
				return this;

			if (assemblyFileName != null)
			{
				var constant = assemblyFileName as Constant;
				if (constant == null)
					return this;
				// ConstantType is tested as a bit flag, so a constant carrying StringValue
				// together with other flags still passes.
				if ((constant.ConstantType & ConstantType.StringValue) == 0)
					return this;
			}

			return null;
		}

        public Expression Source
        {
            get
            {
                return (Expression)getFirstChild();
            }
        }

        public string Filename
        {
            get
            {
                var filenameConstant = getFirstChild().getNextSibling() as Constant;
				// Null when no file name was given, because a missing sibling fails the cast to
				// Constant.
				return filenameConstant != null ? filenameConstant.StringValue : null;
            }
        }
    }
}
