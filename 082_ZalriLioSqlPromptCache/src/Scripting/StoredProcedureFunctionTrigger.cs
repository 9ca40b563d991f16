/*
 * Scripts a stored procedure, function or trigger from its stored CREATE text. ScriptObject writes
 * the SET options, then the CREATE text or its ALTER form, closing each batch with GO. For Create
 * scripts it then appends the authorization statements from the base class and each extended
 * property.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class StoredProcedureFunctionTrigger : SchemaObjectWithAuthorization,
        ZalriLio.SqlPrompt.Metadata.Scripting.IObjectScripter
    {
        public StoredProcedureFunctionTrigger(ZalriLio.SqlPrompt.Metadata.ServerVersion serverVersion,
                                              string schema, string name)
            : base(serverVersion, schema, name)
        {
            // Starts empty so ScriptObject can loop over it even when no properties were added.
            ExtendedProperties = new List<ExtendedProperty>();
        }

        public string CreateStatement { get; set; }
        public List<ExtendedProperty> ExtendedProperties { get; set; }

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
            // When there is nothing to script, a comment line replaces the SET batch and the
            // statement, but the Create-only part below still runs.
            if (NoScript || String.IsNullOrEmpty(CreateStatement))
            {
                result.AppendLine("-- No creation SQL available for this object type");
            }
            else
            {
                result.Append(GetSetStatements());
                result.AppendLine("GO");
            }

            if (!NoScript && !String.IsNullOrEmpty(CreateStatement))
            {
                switch (scriptType)
                {
                    case ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Create:
                        result.Append(CreateStatement);
                        break;
                    case ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Alter:
                        result.Append(SqlScriptAdjuster.ChangeCreateToAlter(CreateStatement));
                        break;
                    default:
                        // Reached only when the object is scriptable; with NoScript or no
                        // CreateStatement, an unknown scriptType passes without an error.
                        throw new ArgumentException("Unexpected ScriptType value", "scriptType");
                }

                // Makes sure GO starts on its own line, since GO acts as a batch separator only
                // when it is alone on a line.
                if (!CreateStatement.EndsWith("\r\n")) result.AppendLine();
                result.AppendLine("GO");
            }
            // Authorization and extended properties are written only for Create; an Alter script
            // leaves them out.
            if (scriptType == ZalriLio.SqlPrompt.Metadata.Scripting.ScriptType.Create)
            {
                result.Append(GetAlterAuthSql());
                foreach (var extendedProperty in ExtendedProperties)
                {
                    result.AppendLine(extendedProperty.GetSQL());
                    result.AppendLine("GO");
                }
            }

            return result.ToString();
        }
    }
}
