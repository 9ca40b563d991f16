/*
 * Replaces a trailing asterisk in Context.DatabaseName with a list of qualified column names,
 * joined by the configured separator. It takes the names to expand from Context.Attributes: either
 * the dotted prefix before ".*" or every key. If a key's value is a list, each candidate is
 * appended as it is. If it is a single table descriptor, it is split into server, database and
 * owner parts and queried for its columns. The columns are sorted, appended through
 * AddAppropriatelyToSelectString, and the built string is returned.
 */
using System.Collections;
using System.Data.SqlClient;
using System;
using System.Text;
/// <summary>
/// Expands an asterisk into the list of columns of the tables in scope
/// </summary>
internal class AsteriskExpansionSource : CompletionSource
{
    public AsteriskExpansionSource(ConnectionContext context) : base(context)
    {
    }

    public override bool WillHandle()
    {
        // Handles the text only when it ends in "*", at least one attribute exists and the context
        // is not cached.
        return Context.DatabaseName.EndsWith("*") && Context.Attributes.Keys.Count != 0 &&
               !Context.IsCached;
    }

    public override string LookupOptions(ArrayList result)
    {
        ArrayList namesToLookup = new ArrayList();
        bool dotBeforeAsterix = false;
        if (Context.DatabaseName.EndsWith(".*"))
        {
            string[] prefix = GetWords(Context.DatabaseName.Length - 3);
            // A null word list stops the whole expansion and returns null rather than an empty
            // string.
            if (prefix == null)
                return null;
            string prefixAsString = "";
            // Joins the words with dots, for example ["db", "t"] becomes "db.t", which is then
            // used as the single Attributes key.
            foreach(string name in prefix){
                if (!(prefixAsString.Length == 0))
                    prefixAsString += ".";
                prefixAsString += name;
            }
            // With a dot before the asterisk, the first column is written without a table prefix,
            // because the typed text already supplies it.
            dotBeforeAsterix = true;
            namesToLookup.Add(prefixAsString);
        }
        else
            namesToLookup.AddRange(Context.Attributes.Keys);

        // The three builders are declared once, outside the loop, and handed to SplitName for each
        // name.
        StringBuilder serverBuilder = new StringBuilder();
        StringBuilder dbBuilder = new StringBuilder();
        StringBuilder ownerBuilder = new StringBuilder();
        string select = "";
        foreach (string name in namesToLookup)
        {
            //the result could be either a string, or a list (of strings), depending upon the types of dictionaries found in search
            string tableDescriptor = Context.Attributes[name] as string;
            // Any value that is not a string is treated as an IList of candidate names.
            if (tableDescriptor == null)
            {
                //a list
                IList tableCandidates = Context.Attributes[name] as IList;
                foreach (string candidate in tableCandidates)
                {
                    select = AddAppropriatelyToSelectString(select, name, candidate, dotBeforeAsterix);
                }

                // Candidates from a list are appended directly, with no database query.
                continue;
            }
            
            //we're looking for a single table here -- one dictionary - so let's set that up now.
            if (!CompletionSource.SplitName(tableDescriptor, serverBuilder, dbBuilder, ownerBuilder))
            {
                // A descriptor that fails to split only drops this name; the other names are still
                // expanded.
                Log.Write("Failed to split '{0}' -- ignoring it",tableDescriptor);
                continue;
            }

            SqlCommand columnNamesLookup = Context.Connection.CreateCommand();
            // IsReadOnly chooses ColumnsQuery, whose last argument is "all_" when system objects
            // are included; otherwise ColumnsQuery2000 is used. In both, the database and owner
            // values are single-quoted with any embedded quotes doubled.
            if (Context.IsReadOnly)
            {
                columnNamesLookup.CommandText += string.Format(SchemaCache.ColumnsQuery, IdentifierQuoter.QuoteIdentifier(serverBuilder), "'" + dbBuilder.ToString().Replace("'", "''") + "'", "'" + ownerBuilder.ToString().Replace("'", "''") + "'", (AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : ""));
            }
            else
            {
                columnNamesLookup.CommandText += string.Format(SchemaCache.ColumnsQuery2000, IdentifierQuoter.QuoteIdentifier(serverBuilder), "'" + dbBuilder.ToString().Replace("'", "''") + "'", "'" + ownerBuilder.ToString().Replace("'", "''") + "'");
            }
            
            Log.Write("Executing: " + columnNamesLookup.CommandText);

            SqlDataReader reader = null;
            try
            {
                // A SqlException is logged and this name adds no columns; the finally block still
                // closes the reader.
                reader = columnNamesLookup.ExecuteReader();
                //need to sort the results into the same order they appear in the table, since otherwise...
                //they seem to be 'random'
                ArrayList orderedResults = new ArrayList();
                while (reader.Read())
                {
                    string columnName = reader["column_name"] as string;
                    int column_id = (int)reader["column_id"];

                    orderedResults.Add(new CompletionItem(SchemaObjectKind.Column, columnName,"","", (int) column_id));
                }

                orderedResults.Sort();
                foreach (CompletionItem item in orderedResults)
                {
                    // Brackets are stripped from each name before it is appended, so the output
                    // reads table.column.
                    select = AddAppropriatelyToSelectString(select, name, item.ColumnNameWithoutBrackets(), dotBeforeAsterix);
                }
                
            }
            catch(SqlException se){
                Log.Write("Got SQL Exception: {0}",se);
            }
            finally
            {
                if(reader != null) reader.Close();
            }
        }

        //remove the asterisk
        Context.PageIndex = Context.Port - 1;
        // Both positions move back one character, for example a Port of 20 gives a PageIndex of
        // 19.
        Context.PageSize = Context.Timeout - 1;
        return select;
    }

    /// <summary>
    /// With an empty select and no dot before the asterisk, ("", "t", "a") gives "t.a" and a later
    /// ("t.a", "t", "b") gives "t.a{sep}t.b". With the dot, the first column is bare: "a".
    /// </summary>
    private string AddAppropriatelyToSelectString(string oldSelect, string table, string columnName, bool dotBeforeAsterix)
    {
        if (!(oldSelect == ""))
        {
            oldSelect += string.Format("{0}{1}.{2}", AppSettings.OptionsAccess.ColumnSeparator(), table, columnName);
        }else
        {
            if (!dotBeforeAsterix)
                oldSelect = table + ".";
            oldSelect += columnName;
        }
        return oldSelect;
    }
}
