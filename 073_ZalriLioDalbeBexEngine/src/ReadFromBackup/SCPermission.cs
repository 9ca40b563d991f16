using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// One permission row of SCPermissionsQueryer, copied off the reader so the queryer can compare
    /// it with the row before it. Column permissions of one grant (same grantee, object,
    /// permission and state) share a ColumnPermissionID, which the queryer sets. permission_name
    /// is the name SQL Server gives the row's type code; a code not listed passes as it is.
    /// </summary>
    internal sealed class SCPermission : SCCTBBindableComponent
    {
        private static readonly Dictionary<string, string> s_PermissionNames = new Dictionary<string, string>
        {
            { "AL", "ALTER" }, { "BADB", "BACKUP DATABASE" }, { "BALO", "BACKUP LOG" }, { "CL", "CONTROL" },
            { "CO", "CONNECT" }, { "CRDB", "CREATE DATABASE" }, { "CRDF", "CREATE DEFAULT" }, { "CRFN", "CREATE FUNCTION" },
            { "CRPR", "CREATE PROCEDURE" }, { "CRRU", "CREATE RULE" }, { "CRTB", "CREATE TABLE" }, { "CRVW", "CREATE VIEW" },
            { "DL", "DELETE" }, { "EX", "EXECUTE" }, { "IN", "INSERT" }, { "RC", "RECEIVE" }, { "RF", "REFERENCES" },
            { "SL", "SELECT" }, { "TO", "TAKE OWNERSHIP" }, { "UP", "UPDATE" }, { "VW", "VIEW DEFINITION" }
        };

        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal SCPermission(SCPermissionsQueryer queryer, DatabaseHelperResultSet reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                m_Values[reader.GetFieldName(i)] = reader.GetValue(i);
            }
            ColumnPermissionID = DatabaseHelperResultSet.GetInt(reader, "ColumnPermissionID", false, 0);
        }

        internal int ColumnPermissionID { get; set; }

        internal bool SharesCommonFields(SCPermission other)
        {
            foreach (string field in new[] { "uid", "major_id", "type", "state" })
            {
                if (!Equals(Value(field), other.Value(field)))
                {
                    return false;
                }
            }
            return true;
        }

        public override object GetTheValue(string propertyName, out bool save)
        {
            save = true;
            if (string.Equals(propertyName, "ColumnPermissionID", StringComparison.OrdinalIgnoreCase))
            {
                return ColumnPermissionID;
            }
            if (propertyName == "permission_name")
            {
                string type = (Value("type") as string)?.Trim();
                string name;
                return type != null && s_PermissionNames.TryGetValue(type, out name) ? name : type;
            }
            return Value(propertyName);
        }

        private object Value(string column)
        {
            object value;
            return m_Values.TryGetValue(column, out value) ? value : null;
        }
    }
}
