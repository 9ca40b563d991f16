/*
 * Supplies completion candidates for SQL text and recognizes the editor window they are offered
 * in. ForeignKeyLookupHandler turns the tables bound to aliases in Context.Attributes into join
 * conditions by querying the server catalog for foreign keys and, optionally, same-named columns;
 * UseStatementHandler lists databases after a use keyword. Each handler's WillHandle tests
 * Context.DatabaseName with a regular expression before LookupOptions fills the caller's list and
 * sets Context.PageIndex and Context.PageSize. ManagementStudioRecognizer accepts a window only
 * when it is a text edit pane, the DatabaseTree option is on and the root caption starts with the
 * Management Studio title.
 */
using System;
using System.Collections;
using System.Text;

// ---------------------------------------------------------------------------------
class ForeignKeyLookupHandler : CompletionSource
{
    public ForeignKeyLookupHandler(ConnectionContext context) : base(context) {}

    /// <summary>
    /// {0} is the list of table parameters and {2} is 1 or 0; the first branch returns declared
    /// keys touching any listed table, the second, only when 1={2} holds, pairs a listed table's
    /// columns with same-named columns of any other object, and name_match marks them 'n' and 'y'.
    /// </summary>
    internal static readonly string LegacyLookupQuery = @"select referer_user.name as referer_user_name, referer_table.name as referer_table_name, referer_column.name as referer_column_name,
         referenced_user.name as referenced_user_name, referenced_table.name as referenced_table_name, referenced_column.name as referenced_column_name, 'n' as name_match
from sysforeignkeys
join sysobjects as referer_table on referer_table.id = sysforeignkeys.fkeyid
join sysusers  as referer_user on referer_table.uid=referer_user.uid
join sysobjects as referenced_table on referenced_table.id = sysforeignkeys.rkeyid
join sysusers  as referenced_user on referenced_table.uid=referenced_user.uid
join syscolumns as referer_column on referer_column.colid=sysforeignkeys.fkey and referer_column.id=referer_table.id
join syscolumns as referenced_column on referenced_column.colid=sysforeignkeys.rkey and referenced_column.id=referenced_table.id
where referer_table.name in ({0}) or referenced_table.name in ({0})
UNION    select referer_user.name as referer_user_name, referer_table.name as referer_table_name, referer_column.name as referer_column_name,
         referenced_user.name as referenced_user_name, referenced_table.name as referenced_table_name, referenced_column.name as referenced_column_name, 'y' as name_match
from syscolumns as referer_column
join sysobjects as referer_table on referer_table.id = referer_column.id
join sysusers  as referer_user on referer_table.uid=referer_user.uid
join syscolumns as referenced_column on referer_column.name = referenced_column.name and referer_column.id <> referenced_column.id
join sysobjects as referenced_table on referenced_table.id = referenced_column.id
join sysusers  as referenced_user on referenced_table.uid=referenced_user.uid
where referer_table.name in ({0})
and 1={2}
";

    /// <summary>
    /// Same column shape over the sys catalog views; {1} is empty or all_, switching the marked
    /// joins between sys.objects and sys.all_objects and likewise for columns.
    /// </summary>
    internal static readonly string ModernLookupQuery = @"select referer_schema.name as referer_user_name, referer_table.name as referer_table_name, referer_column.name as referer_column_name,
              referenced_schema.name as referenced_user_name, referenced_table.name as referenced_table_name, referenced_column.name as referenced_column_name, 'n' as name_match
from sys.foreign_key_columns as fkc
join sys.{1}objects as referer_table on referer_table.object_id = fkc.parent_object_id
join sys.{1}columns as referer_column on referer_column.object_id=referer_table.object_id and referer_column.column_id=fkc.parent_column_id
join sys.schemas as referer_schema on referer_table.schema_id=referer_schema.schema_id
join sys.{1}objects as referenced_table on referenced_table.object_id = fkc.referenced_object_id
join sys.columns as referenced_column on referenced_column.object_id=referenced_table.object_id and referenced_column.column_id=fkc.referenced_column_id
join sys.schemas as referenced_schema on referenced_table.schema_id=referenced_schema.schema_id
where referer_table.name in ({0}) or referenced_table.name in ({0})
UNION
        select referer_schema.name as referer_user_name, referer_table.name as referer_table_name, referer_column.name as referer_column_name,
              referenced_schema.name as referenced_user_name, referenced_table.name as referenced_table_name, referenced_column.name as referenced_column_name, 'y' as name_match
from sys.columns as referer_column
join sys.{1}objects as referer_table on referer_column.object_id=referer_table.object_id
join sys.schemas as referer_schema on referer_table.schema_id=referer_schema.schema_id
join sys.columns as referenced_column on referenced_column.name = referer_column.name and referenced_column.object_id <> referer_column.object_id
join sys.{1}objects as referenced_table on referenced_table.object_id = referenced_column.object_id
join sys.schemas as referenced_schema on referenced_table.schema_id=referenced_schema.schema_id
where referer_table.name in ({0})
and 1={2}
";
    public override bool WillHandle()
    {
		string prevWord = Context.Filters.Length==0 ? "" : Context.Filters[Context.Filters.Length-1];
        // Fires only when the text ends in on plus whitespace, such as "join c on ", ignoring
        // case, the context is cached, at least one alias is known, and the last filter is not
        // itself on.
        return System.Text.RegularExpressions.Regex.IsMatch(Context.DatabaseName, @"on\s+$",System.Text.RegularExpressions.RegexOptions.IgnoreCase)
            && Context.IsCached
            && Context.Attributes.Count > 0
            && prevWord.ToLower() != "on";
    }
    public override string LookupOptions(ArrayList result)
    {
        System.Data.SqlClient.SqlCommand cmd =  Context.Connection.CreateCommand();
        string tableNames="";
        StringBuilder bareTableName = new StringBuilder();
        StringBuilder possibleServer = new StringBuilder();
        StringBuilder database = new StringBuilder();
        Hashtable aliasesByFullName = new Hashtable();
        foreach(string alias in Context.Attributes.Keys)
        {
            string fieldSource = Context.Attributes[alias] as string;
            if (fieldSource!=null)
            {
                // Names that cannot be split are logged and skipped, so they add no parameter and
                // no alias.
                if (!CompletionSource.SplitName(fieldSource, database, possibleServer, bareTableName))
                {
                    Log.Trace("Can't split {0}", fieldSource);
                    continue;
                }
                fieldSource = bareTableName.ToString();
                tableNames += tableNames == "" ? "" : ", ";
                // Names count up from the collection size, so three tables give "@table0, @table1,
                // @table2", pasted into each IN list while the table names go in as values.
                string paramName = "@table" + cmd.Parameters.Count;
                cmd.Parameters.AddWithValue(paramName, fieldSource);
                tableNames += paramName;

                // Groups aliases by bare table name: with o and o2 both bound to Orders, the key
                // Orders maps to [o, o2], though Orders is still added as a parameter twice.
                ArrayList aliases = aliasesByFullName[fieldSource] as ArrayList;
                if (aliases == null)
                {
                    aliases = new ArrayList();
                    aliasesByFullName[fieldSource] = aliases;
                }
                aliases.Add(alias);
            }
        }

        string userPref = AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : "";
        bool nameSearch = AppSettings.OptionsAccess.AlsoSearchByColumnName;
        cmd.CommandText = string.Format(
			Context.IsReadOnly ? ModernLookupQuery : LegacyLookupQuery, tableNames, userPref, nameSearch?1:0);
		// Sorting on name_match lists declared keys ahead of name matches; the templates end in a
		// newline, so the clause attaches cleanly.
		cmd.CommandText += "order by name_match";

        Log.Trace("Executing: "+cmd.CommandText);
        System.Data.SqlClient.SqlDataReader rdr = null;
        try
        {
			rdr = cmd.ExecuteReader();
            while(rdr.Read())
            {
            	// "referer_user.name as referer_user_name, referer_table.name as referer_table_name, referer_column.name
                object	referer_user_name		= rdr["referer_user_name"];
				string	referer_table_name		= rdr["referer_table_name"] as string;
				string	referer_column_name		= rdr["referer_column_name"] as string;
				// "referenced_user.name as referenced_user_name, referenced_table.name as referenced_table_name, referenced_column.name
                object	referenced_user_name	= rdr["referenced_user_name"];
				string	referenced_table_name	= rdr["referenced_table_name"] as string;
				string	referenced_column_name	= rdr["referenced_column_name"] as string;

                // Both ends must be tables from the text, and Hashtable lookup is case-sensitive
                // by default, so a row whose table name differs in case yields nothing.
                ArrayList aliases1 = aliasesByFullName[referer_table_name] as ArrayList;
                ArrayList aliases2 = aliasesByFullName[referenced_table_name] as ArrayList;

                if (aliases1 == null || aliases2 == null)
                    continue;

                // Every pairing of a referer alias with a referenced alias becomes one item: o,
                // CustomerID, c, ID give o.CustomerID = c.ID, each column name passed through
                // IdentifierQuoter.QuoteIdentifier.
                foreach(string alias1 in aliases1)
                {
                    foreach(string alias2 in aliases2)
                    {
                        string	drag = alias1+"."+IdentifierQuoter.QuoteIdentifier(referer_column_name) + " = "+alias2+"."+IdentifierQuoter.QuoteIdentifier(referenced_column_name);
						string	displayString = "";
                        result.Add(new CompletionItem(SchemaObjectKind.JoinCondition,
                               drag,
                               null,
                               displayString));
                    }
                }
            }
        }
        catch (System.Data.SqlClient.SqlException e)
        {
            // A SQL error ends reading; items added before it stay in result, and the reader is
            // still closed in finally.
            Log.Trace("Got SQL Exception: {0}", e);
        } 
        finally
        {
            if (rdr != null)
                rdr.Close();
		}

        // Copies Context.Port into PageIndex and Context.Timeout into PageSize; null is returned
        // in every case.
        Context.PageIndex				= Context.Port;
        Context.PageSize	= Context.Timeout;
        return null;
    }
}
// ---------------------------------------------------------------------------------
class UseStatementHandler : CompletionSource
{
    public UseStatementHandler(ConnectionContext context) : base(context) {}

    public override bool WillHandle()
    {
        // Matches text that begins with optional whitespace, use and at least one whitespace
        // character, ignoring case, such as "  USE master".
        return System.Text.RegularExpressions.Regex.IsMatch(Context.DatabaseName, @"^\s*use\s+",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }
    public override string LookupOptions(ArrayList result)
    {
        result.AddRange(Context.Options.GetDatabases());
        // Takes the first filter, not the last, and subtracts its length from Context.Port for
        // both fields: Port 10 and first filter ma give 8.
        string prev = Context.Filters.Length == 0 ? "" : Context.Filters[0];
		Context.PageIndex = Context.Port - prev.Length;
		Context.PageSize = Context.Port - prev.Length;
        return null;
    }
}
// ---------------------------------------------------------------------------------
class ManagementStudioRecognizer : SqlEditorWindowBase
{
    public ManagementStudioRecognizer(IntPtr hwnd)
        : base(hwnd)
    {
    }

    internal override bool Recognize(string windowClassName, string rootWindowCaption)
    {
        if (!IsTextEditPane(windowClassName, rootWindowCaption))
        {
            return false;
        }

        // Short-circuits, so DatabaseTree is read only after IsTextEditPane passes; the caption
        // must start with the exact, case-sensitive title.
        return AppSettings.OptionsAccess.DatabaseTree &&
            rootWindowCaption.StartsWith("Microsoft SQL Server Management Studio");
    }

}
