/*
 * Emits one anonymous PL/SQL block for each schema among the given tables; the block reads
 * all_constraints and enables or disables the matching constraints one at a time. The two
 * attributed entry points only choose the direction. The shared method fills a format template
 * where {0} selects the tables, {1} the sort direction, {2} the verb, {3} the status to look for
 * and {4} an optional CASCADE suffix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    static class EnableDisableConstraintsScripter
    {
        [ActionScripter(typeof(EnableConstraintsAction))]
        public static void Script(PlSqlScripter scripter, EnableConstraintsAction action)
        {
            Script(scripter, action.RelevantTables, true);
        }

        [ActionScripter(typeof(DisableConstraintsAction))]
        public static void Script(PlSqlScripter scripter, DisableConstraintsAction action)
        {
            Script(scripter, action.RelevantTables, false);
        }

        static void Script(PlSqlScripter scripter, IEnumerable<IHasConstraints> tables, bool enable)
        {
            var enumerableTables = tables.ToList();

            // Grouping by schema gives one block per schema, and the group key is passed as that
            // block's schema. Inside the block, owners are matched against the session's current
            // schema.
            foreach (var tableGroup in enumerableTables.GroupBy(x => x.Schema))
            {
                // Disabling sorts constraint types descending and adds CASCADE, while enabling
                // sorts ascending. Only constraints not already in the wanted state are touched.
                // Doubled quotes in this verbatim string become the double quotes around
                // identifiers.
                scripter.AppendSql(string.Format(@"DECLARE 
  schema_name varchar(50);
BEGIN
  SELECT sys_context( 'userenv', 'current_schema' ) into schema_name FROM dual;
  FOR c IN
  (SELECT owner, table_name, constraint_name
   FROM all_constraints WHERE ({0} AND status = '{3}')
   ORDER BY constraint_type {1})
  LOOP
    dbms_utility.exec_ddl_statement('ALTER TABLE ""' || c.owner || '"".""' || c.table_name || '"" {2} CONSTRAINT ""' || c.constraint_name || '""' {4});
  END LOOP;
END;
/
",
                    GetWhereClause(tableGroup.ToList()),
                    enable ? string.Empty : "DESC",
                    enable ? "ENABLE" : "DISABLE",
                    enable ? "DISABLED" : "ENABLED",
                    enable ? string.Empty : @" || ' CASCADE'")
                    , tableGroup.Key);
            }
        }

        static string GetWhereClause(IList<IHasConstraints> tables)
        {
            var whereBuilder = new StringBuilder();
            // tables[0] is read without a check, which holds because GroupBy never yields an empty
            // group. Single quotes are doubled for the SQL literal, so tables A and B give "(owner
            // = schema_name AND table_name = 'A')" and then " OR (owner = schema_name AND
            // table_name = 'B')", each on its own line.
            whereBuilder.AppendLine(string.Format(@"(owner = schema_name AND table_name = '{0}')", tables[0].Name.Replace("'", "''")));
            for (var i = 1; i < tables.Count; i++)
            {
                whereBuilder.AppendLine(string.Format(@" OR (owner = schema_name AND table_name = '{0}')", tables[i].Name.Replace("'", "''")));
            }

            return whereBuilder.ToString();
        }
    }
}
