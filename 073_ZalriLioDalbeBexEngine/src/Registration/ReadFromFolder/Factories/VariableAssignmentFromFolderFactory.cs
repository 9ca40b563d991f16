/*
 * Reads the constant assigned to a declared variable from a parsed assignment node and converts it
 * to a CLR value that matches the variable's SqlType. It also records the span of the enclosing
 * element as the assignment source. Both outputs start null and stay null when the node names a
 * different variable or holds no expression. A leading unary plus or minus is unwrapped and
 * applied as a sign. A non-constant or unconvertible value is logged rather than thrown.
 */
using System.Data.SqlTypes;
using System.IO;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    internal sealed class VariableAssignmentFromFolderFactory
    {
        /// <summary>
        /// Token type of a bare variable name appearing as the first child of an assignment node.
        /// </summary>
        private const int VariableLiteralTokenType = ASTParser.StructureParserTokenTypes.Variable;

        public void ProcessVariableAssignment(AST node, out ScriptSource assignVariableSource, out object declareVariableValue, string declareVariableName, SqlType declareVariableType, FileInfo fileInfo)
        {
            assignVariableSource = null;
            declareVariableValue = null;

            Expression expression;
            // When the first child is a variable token, the node has the form "variable, then
            // expression", and it is skipped unless the name matches declareVariableName by
            // ordinal, case-sensitive comparison. Otherwise the first child itself is taken as the
            // expression.
            if (node.getFirstChild().Type == VariableLiteralTokenType)
            {
                if (node.getFirstChild().getText() != declareVariableName)
                    return;
                expression = node.getFirstChild().getNextSibling() as Expression;
            }
            else
            {
                expression = node.getFirstChild() as Expression;
            }

            // The child is not an Expression, so both outputs stay null and nothing is logged.
            if (expression == null)
                return;

            var rootExpression = expression.Root;

            // A single leading + or - is peeled off so the constant beneath can be read; - sets
            // the multiplier to -1, so "-5" for Integer32 yields -5. Any other unary operator is
            // logged and returns with both outputs still null.
            var signMultiplier = 1;
            var unary = rootExpression as Unary;
            if (unary != null)
            {
                rootExpression = (Node) rootExpression.FirstChild;
                switch (unary.OperatorType)
                {
                    case UnaryOperator.Plus:
                        break;
                    case UnaryOperator.Minus:
                        signMultiplier = -1;
                        break;

                    default:
                        string message = string.Format("DECLARE expression for {0} encountered unsupported unary operator {1}", declareVariableName, unary.OperatorType);
                        EngineLogger.Parser.LogError(message);
                        return;
                }
            }

            // The span comes from the node's parent, or from its grandparent when the parent is a
            // ListPart. It is set before the constant check, so it is returned even when the value
            // ends up null. If node is not an Element, the span stays null.
            var declareVariableSource = node as Element;
            if (declareVariableSource != null)
            {
                declareVariableSource = declareVariableSource.Parent;
                if (declareVariableSource is ListPart)
                {
                    declareVariableSource = declareVariableSource.Parent;
                }

                assignVariableSource = new ScriptSource(fileInfo, declareVariableSource.TreeStart, declareVariableSource.TreeEnd);
            }

            var constant = rootExpression as Constant;
            if (constant != null)
            {
                try
                {
                    // The sign is applied before the narrowing cast. In an unchecked context, 300
                    // for Byte wraps to 44 and -1 wraps to 255.
                    switch (declareVariableType)
                    {
                        case SqlType.Boolean:
                            // Boolean ignores the sign, so any nonzero IntValue, negated or not,
                            // gives true.
                            declareVariableValue = (constant.IntValue != 0);
                            break;
                        case SqlType.Byte:
                            declareVariableValue = (byte)(constant.IntValue * signMultiplier);
                            break;
                        case SqlType.Integer16:
                            declareVariableValue = (short)(constant.IntValue * signMultiplier);
                            break;
                        case SqlType.Integer32:
                            declareVariableValue = (int)(constant.IntValue * signMultiplier);
                            break;
                        case SqlType.Integer64:
                            declareVariableValue = (long)(constant.LongValue * signMultiplier);
                            break;
                        case SqlType.Real:
                            declareVariableValue = (float)(constant.DoubleValue * signMultiplier);
                            break;
                        case SqlType.Float:
                            declareVariableValue = (double)(constant.DoubleValue * signMultiplier);
                            break;
                        case SqlType.Decimal:
                        case SqlType.Numeric:
                        case SqlType.Money:
                        case SqlType.SmallMoney:
                            // Exact numeric and money types stay as SqlDecimal; the sign is
                            // multiplied as a SqlDecimal, so no floating-point conversion is
                            // involved.
                            declareVariableValue = constant.SqlDecimalValue * (SqlDecimal)signMultiplier;
                            break;
                        case SqlType.Guid:
                            declareVariableValue = new System.Guid(constant.StringValue);
                            break;
                        case SqlType.Char:
                        case SqlType.Varchar:
                        case SqlType.NChar:
                        case SqlType.NVarchar:
                        case SqlType.Date:
                        case SqlType.Time:
                        case SqlType.DateTimeOffset:
                        case SqlType.DateTime2:
                            // Character types and these date/time types keep the literal text
                            // unparsed, and the sign is ignored.
                            declareVariableValue = constant.StringValue;
                            break;
                        case SqlType.DateTime:
                        case SqlType.SmallDatetime:
                            // Requires a four-digit year, a 24-hour time and exactly three
                            // fractional digits. A null provider means the current culture. Any
                            // other layout throws and reaches the catch.
                            declareVariableValue = System.DateTime.ParseExact(constant.StringValue, "yyyy-MM-dd HH:mm:ss.fff", null);
                            break;
                        case SqlType.Binary:
                        case SqlType.Varbinary:
                            declareVariableValue = constant.HexLiteralToByteArray();
                            break;
                        default:
                            // Types with no mapping yield null without logging anything.
                            declareVariableValue = null;
                            break;
                    }
                }
                catch
                {
                    // Any exception from the conversions above, such as a malformed Guid or date
                    // text, ends here; the value is nulled, but assignVariableSource is kept.
                    EngineLogger.Parser.LogError(string.Format("Data type mismatch in DECLARE {0} statement, assigning null", declareVariableName));
                    declareVariableValue = null;
                }
            }
            else
            {
                // Any root other than a Constant, once a sign has been removed, is reported here;
                // the value stays null while the source span is still returned.
                EngineLogger.Parser.LogError(string.Format("DECLARE expression for {0} was not a constant value ", declareVariableName));
            }
        }
    }
}
