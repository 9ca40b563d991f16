/*
 * Adds an owner name to a schema object and scripts an ALTER AUTHORIZATION batch for it.
 * GetAlterAuthSql returns an empty string when no authorization is set. Otherwise it returns one
 * statement naming the fully qualified object, followed by a GO line.
 */
using System.Text;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal class SchemaObjectWithAuthorization : SchemaObject
    {
        public string Authorization { get; internal set; }

        public SchemaObjectWithAuthorization(ServerVersion serverVersion, string schema, string name) : base(serverVersion, schema, name) { }

        internal string GetAlterAuthSql()
        {
            var alter = new StringBuilder();

            if (string.IsNullOrEmpty(Authorization) == false)
            {
                alter.Append("ALTER AUTHORIZATION ON ");
                alter.Append(FullyQualifiedName);
                alter.Append(" TO ");
                alter.Append(IdentifierNameUtils.ForceEscapeName(Authorization));

                // The GO line ends the batch, so the result can be concatenated directly with
                // other scripted batches.
                alter.AppendLine();
                alter.AppendLine("GO");
            }

            return alter.ToString();
        }
    }
}
