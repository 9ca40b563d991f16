using System;
using System.Text;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    using Function = ZalriLio.DalbeBex.ASTParser.Syntax.Expressions.Function;

    class FunctionDefinitionParser
    {
        internal string FunctionName { get; private set; }
        internal string Arguments { get; private set; }

        /// <summary>
        /// This takes the full text of the function and extracts the function
        /// name and any args out
        /// </summary>
        /// <param name="text">the text of this function like this: dbo.function (arg1) </param>
        internal void ParseFunctionDefinition(string text)
        {
            //Nothing to do here
            if (text == null)
            {
                return;
            }
            // Outer parentheses are removed before parsing, so Arguments is cut from the stripped
            // text, not the text passed in.
            text = Utils.StripParentheses(text);

            var antlr = ParserHelper.GetAstOrDefaultForTextSubClause(text);
            // Name and arguments are set only when the parsed node is a Function; otherwise both
            // keep their earlier values, as they also do for null text.
            if (antlr.Type == StructureParserTokenTypes.Function)
            {
                var function = antlr as Function;
                this.FunctionName = GetFunctionName(function);
                // Arguments is everything after the name, e.g. "dbo.f (1)" gives name "dbo.f" and
                // arguments " (1)"; this relies on the name's child tokens joining to the exact
                // leading text.
                this.Arguments = text.Substring(FunctionName.Length);
            }
        }

        private string GetFunctionName(Function function)
        {
            // Joins the child token texts with nothing between them, so any whitespace around the
            // dots is not reproduced.
            StringBuilder sb = new StringBuilder();
            //This will get the ID, DOT, ID,DOT, ID name
            for (Element element = ((Element)function.FunctionName).FirstChild; element != null; element = element.NextSibling)
            {
                sb.Append(element.getText());
            }
            return sb.ToString();
        }
    }
}
