/*
 * Scripts a view from its stored CREATE text, as a Create or an Alter, and then scripts its
 * indexes and statistics, extended properties and the full-text indexing inherited from ViewTable.
 * The ScriptType check sits inside the scriptable branch, so an unknown value throws only when
 * there is a statement to script.
 */
using System;
using System.Text;
using System.Linq;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class View : ViewTable, ZalriLio.SqlPrompt.Metadata.Scripting.IObjectScripter
    {
        public View(ZalriLio.SqlPrompt.Metadata.ServerVersion serverVersion, string schema, string name, int objectId)
            : base(serverVersion, schema, name, objectId)
        {
        }

        public string CreateStatement { get; set; }
        public bool Encrypted { get; set; }
        public bool QuotedIdentifierOn { get; set; }
        public bool AnsiNullsOn { get; set; }
        public bool NoScript { get; set; }

        public string GetSetStatements()
        {
            var result = new StringBuilder();
            result.AppendLine("SET QUOTED_IDENTIFIER " + (QuotedIdentifierOn ? "ON" : "OFF"));
            result.AppendLine("SET ANSI_NULLS " + (AnsiNullsOn ? "ON" : "OFF"));
            return result.ToString();
        }

        public string ScriptObject(ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType scriptType)
        {
            var result = new StringBuilder();
            // With NoScript or no CreateStatement, a comment line stands in for the view body, yet
            // the indexes, the full-text statements and, for Create, the authorization are still
            // written.
            if (NoScript || String.IsNullOrEmpty(CreateStatement))
            {
                result.AppendLine("-- No creation SQL available for this object type");
            }
            else
            {
                result.Append(GetSetStatements());
                result.AppendLine("GO");

                switch (scriptType)
                {
                    case ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Create:
                        result.Append(CreateStatement);
                        break;
                    case ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Alter:
                        result.Append(SqlScriptAdjuster.ChangeCreateToAlter(CreateStatement));
                        break;
                    default:
                        throw new ArgumentException("Unexpected ScriptType value", "scriptType");
                }

                // Makes sure GO begins on its own line.
                if (!CreateStatement.EndsWith("\r\n")) result.AppendLine();
                result.AppendLine("GO");
            }

            if (scriptType == ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Create)
            {
                result.Append(GetAlterAuthSql());
            }

            // need clustered indexes before
            for (var scriptType2 = 0; scriptType2 <= 2; scriptType2++)
            {
                // The outer loop makes three passes over the same list. SQL Server requires the
                // unique clustered index on a view before any other index on it, so clustered
                // indexes go first. An index that is neither relational nor statistics, such as an
                // XML index, is never written.
                foreach (var index in Indexes)
                {
                    // write out the clustered index first, then other indexes then statistics
                    var addThis = false;

                    var relationalindex = index as RelationalIndex;
                    switch (scriptType2)
                    {
                        case 0:
                            if (relationalindex != null && relationalindex.Clustered) addThis = true;
                            break;
                        case 1:
                            if (relationalindex != null && !relationalindex.Clustered) addThis = true;
                            break;
                        case 2:
                            if (index.Statistics) addThis = true;
                            break;
                    }

                    if (addThis)
                    {
                        // GetSQL returns the definition without CREATE, so the keyword is added
                        // here.
                        result.AppendLine("CREATE " + index.GetSQL());
                        result.AppendLine("GO");
                    }
                }
            }

            // Extended properties are left out of Alter scripts, while the indexes above are
            // written for both kinds.
            if (scriptType == ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Create)
            {
                foreach (var extendedProperty in ExtendedProperties)
                {
                    result.AppendLine(extendedProperty.GetSQL());
                    result.AppendLine("GO");
                }
            }

            result.AppendLine(FullTextSQL());

            return result.ToString();
        }
    }
}
