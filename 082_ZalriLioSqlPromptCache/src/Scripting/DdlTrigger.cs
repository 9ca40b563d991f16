/*
 * Holds the stored definition of a DDL trigger and turns it into a batch script. ScriptObject
 * writes the SET QUOTED_IDENTIFIER and ANSI_NULLS lines and a GO, then the CREATE text or its
 * ALTER form and another GO; extended properties follow only when creating.
 */
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    class DdlTrigger : Metadata.Scripting.IObjectScripter
    {
        #region Properties
        public bool Encrypted { get; set; }
        public bool QuotedIdentifierOn { get; set; }
        public bool AnsiNullsOn { get; set; }
        public List<ExtendedProperty> ExtendedProperties { get; set; }
        public bool NoScript { get; set; }

        public DdlTrigger()
        {
            // Starts empty so a new trigger scripts no extended properties.
            ExtendedProperties = new List<ExtendedProperty>();
        }

        public string CreateStatement { get; set; }
        #endregion

        public string GetSetStatements()
        {
            var insertSql = new StringBuilder();
            insertSql.AppendLine("SET QUOTED_IDENTIFIER " + (QuotedIdentifierOn ? "ON" : "OFF"));
            insertSql.AppendLine("SET ANSI_NULLS " + (AnsiNullsOn ? "ON" : "OFF"));
            return insertSql.ToString();
        }

        public string ScriptObject(Metadata.Scripting.ScriptType scriptType)
        {
            var insertSql = new StringBuilder();

            // NoScript or an empty definition yields only a placeholder comment, though extended
            // properties are still appended for Create.
            if (NoScript || string.IsNullOrEmpty(CreateStatement))
            {
                insertSql.AppendLine("-- No creation SQL available for this object type");
            }
            else
            {
                insertSql.Append(GetSetStatements());
                insertSql.AppendLine("GO");

                switch (scriptType)
                {
                    case Metadata.Scripting.ScriptType.Create:
                        insertSql.Append(CreateStatement);
                        break;

                    case Metadata.Scripting.ScriptType.Alter:
                        insertSql.Append(SqlScriptAdjuster.ChangeCreateToAlter(CreateStatement));
                        break;

                    // Only Create and Alter are handled; any other ScriptType throws.
                    default:
                        throw new System.ArgumentException("Unexpected ScriptType value", "scriptType");
                }

                // Keeps GO on its own line; otherwise it would be glued onto the last statement
                // and not act as a batch separator.
                if (!CreateStatement.EndsWith("\r\n"))
                {
                    insertSql.AppendLine();
                }
                insertSql.AppendLine("GO");
            }

            if (scriptType == Metadata.Scripting.ScriptType.Create)
            {
                foreach (var sp in ExtendedProperties)
                {
                    insertSql.AppendLine(sp.GetSQL());
                    insertSql.AppendLine("GO");
                }
            }

            return insertSql.ToString();
        }
    }
}
