using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// An alias type from an EXEC sp_addtype call: @typename, @phystype (such as N'varchar(20)')
    /// and @nulltype (N'NOT NULL' makes it not nullable), by position or by name.
    /// </summary>
    internal sealed class UserDefinedTypeFromFolderFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly Database m_Database;
        private readonly SQLVersion m_MajorVersion;
        private readonly SQLVersion m_ServerMajorVersion;
        private readonly Roles m_Roles;

        public UserDefinedTypeFromFolderFactory(bool caseSensitive, Database database, SQLVersion majorVersion, SQLVersion serverMajorVersion, Roles roles)
        {
            m_CaseSensitive = caseSensitive;
            m_Database = database;
            m_MajorVersion = majorVersion;
            m_ServerMajorVersion = serverMajorVersion;
            m_Roles = roles;
        }

        /// <summary>
        /// Null when the call names no type or no physical type.
        /// </summary>
        public UserDefinedType CreateUserDefinedType(ExecuteProcedureStatement eps, ScriptSource scriptSource)
        {
            string[] names = { "@typename", "@phystype", "@nulltype", "@owner" };
            var values = new string[names.Length];
            int position = 0;
            foreach (var parameter in eps.Parameters.OfType<ExecuteProcedureParameter>())
            {
                int index = parameter.ParameterName == null ? position : System.Array.IndexOf(names, parameter.ParameterName.getText().ToLowerInvariant());
                position++;
                if (index >= 0 && index < values.Length)
                    values[index] = parameter.ConstantValue != null ? parameter.ConstantValue.StringValue : parameter.IdentifierValue;
            }
            if (string.IsNullOrEmpty(values[0]) || string.IsNullOrEmpty(values[1]))
                return null;

            var physicalType = values[1].Trim();
            var open = physicalType.IndexOf('(');
            var typeName = (open < 0 ? physicalType : physicalType.Substring(0, open)).Trim().ToLowerInvariant();
            var type = new UserDefinedType(values[3] ?? "dbo", values[0], m_CaseSensitive)
            {
                Database = m_Database,
                SqlType = Datatype.GetSqlType(typeName, m_ServerMajorVersion >= SQLVersion.SQL2008),
                BaseTypeName = typeName,
                AllowNulls = values[2] == null || !values[2].Trim().Equals("NOT NULL", System.StringComparison.OrdinalIgnoreCase),
                ScriptSource = scriptSource
            };
            type.AddTypeSetBaseTypeDefaultAttributes();
            if (open >= 0)
            {
                var arguments = physicalType.Substring(open + 1).TrimEnd(')').Split(',');
                int size;
                if (arguments[0].Trim().Equals("max", System.StringComparison.OrdinalIgnoreCase))
                    type.Length = -1;
                else if (int.TryParse(arguments[0].Trim(), out size))
                {
                    if (type.SqlType == SqlType.Decimal || type.SqlType == SqlType.Numeric)
                    {
                        type.Precision = size;
                        int scale;
                        if (arguments.Length > 1 && int.TryParse(arguments[1].Trim(), out scale))
                            type.Scale = scale;
                    }
                    else
                        type.Length = size;
                }
            }
            return type;
        }
    }
}
