using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// A column of the table a script generates for, as a Python variable: its index in the row
    /// (what session.Field takes), its SQL name, and a Python name made from it (characters that
    /// can't stand in a name become "_", and a leading digit gets a "_" before it).
    /// </summary>
    public class SqlFieldToPythonVariable
    {
        private SqlFieldToPythonVariable(int sqlFieldId, string sqlFieldName)
        {
            SqlFieldId = sqlFieldId;
            SqlFieldName = sqlFieldName;
            PythonVariableName = Regex.Replace(Regex.Replace(sqlFieldName, @"\W", "_"), @"^(?=\d)", "_");
        }

        public int SqlFieldId { get; }

        public string SqlFieldName { get; }

        public string PythonVariableName { get; }

        /// <summary>
        /// The other columns of the field's table, in row order.
        /// </summary>
        public static IList<SqlFieldToPythonVariable> SqlTableToPythonVariables(SDGField field)
        {
            return field.SDGTable.SDGFields
                .Select((f, i) => f == field ? null : new SqlFieldToPythonVariable(i, f.Name))
                .Where(v => v != null).ToList();
        }
    }
}
