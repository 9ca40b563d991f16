using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// An extended property from an EXEC sp_addextendedproperty statement. Its arguments are read
    /// by position or by their @name; a value given as a variable takes the value and type of the
    /// variable the script declared and assigned before.
    /// </summary>
    internal sealed class ExtendedPropertyFromFolderFactory
    {
        private static readonly string[] s_ParameterNames =
        {
            "@name", "@value", "@level0type", "@level0name", "@level1type", "@level1name", "@level2type", "@level2name"
        };

        public ExtendedProperty CreateExtendedPropertyInner(ExecuteProcedureStatement eps, SQLVersion serverMajorVersion,
            string declareVariableName, object declareVariableValue, int declareVariableScale, int declareVariableWidth,
            string declareVariableTypeName, SqlType declareVariableType, ScriptSource declareVariableSource,
            ScriptSource assignVariableSource, Database database, ScriptSource scriptSource)
        {
            var arguments = new string[s_ParameterNames.Length];
            ExtendedPropertyValue value = null;
            int position = 0;
            foreach (var parameter in eps.Parameters.OfType<ExecuteProcedureParameter>())
            {
                int index = parameter.ParameterName == null
                    ? position
                    : System.Array.IndexOf(s_ParameterNames, parameter.ParameterName.getText().ToLowerInvariant());
                position++;
                if (index < 0 || index >= arguments.Length)
                    continue;
                if (index == 1)
                {
                    if (parameter.VariableValue != null && parameter.VariableValue.getText() == declareVariableName)
                        value = new ExtendedPropertyValue(declareVariableValue, declareVariableScale, 0, declareVariableWidth, declareVariableTypeName, declareVariableType);
                    else if (parameter.ConstantValue != null)
                        value = new ExtendedPropertyValue(parameter.ConstantValue.StringValue, 0, 0, -1, "nvarchar", SqlType.NVarchar);
                    continue;
                }
                if (parameter.ConstantValue == null || parameter.ConstantValue.ConstantType != ConstantType.Null)
                    arguments[index] = parameter.ConstantValue != null ? parameter.ConstantValue.StringValue : parameter.IdentifierValue;
            }
            var property = new ExtendedProperty(arguments[0], value, arguments[2], arguments[3], arguments[4], arguments[5], arguments[6], arguments[7])
            {
                Database = database,
                ScriptSource = scriptSource
            };
            return property;
        }
    }
}
