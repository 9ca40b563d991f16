/*
 * Models an ADD SENSITIVITY CLASSIFICATION statement node. Its child Name nodes are the classified
 * fields. Each option value is found by taking the first child with the matching token type and
 * reading the string of that child's first child when it is a Constant. CheckStructure uses these
 * same readers to reject shapes they cannot serve.
 */
using antlr.collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public sealed class AddSensitivityClassificationStatement : Element
    {
        public IEnumerable<Name> Fields => GetChildren().Where(x => x is Name).Cast<Name>();

        public string Label => GetValueFromTokenType(ZalriLioTSqlParser.K_LABEL);

        public string LabelId => GetValueFromTokenType(ZalriLioTSqlParser.K_LABEL_ID);

        public string InformationType => GetValueFromTokenType(ZalriLioTSqlParser.K_INFORMATION_TYPE);

        public string InformationTypeId => GetValueFromTokenType(ZalriLioTSqlParser.K_INFORMATION_TYPE_ID);

        public override AST CheckStructure()
        {
            AST ret = base.CheckStructure();
            if (ret == null)
            {
                // Returning this marks the node as malformed. That happens when there is no field,
                // when no option is given at all, or when an id is given without its matching
                // label or information type.
                if (!Fields.Any()) return this;
                if (Label == null && LabelId == null && InformationType == null && InformationTypeId == null) return this;
                if (Label == null && LabelId != null) return this;
                if (InformationType == null && InformationTypeId != null) return this;
            }

            return ret;
        }

        private string GetValueFromTokenType(int tokenType)
        {
            // Null when no child has the token type, or when that child's first child is missing
            // or is not a Constant.
            return (GetChildren().FirstOrDefault(x => x.Type == tokenType)?.FirstChild as Constant)?.StringValue;
        }
    }
}
