using System.Collections.Generic;
using System.Text;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// A foreign key of a scripted table; GetSQL gives the constraint that follows ADD.
    /// </summary>
    internal sealed class ForeignKey
    {
        public ForeignKey(string name, string referencedSchema, string referencedTable)
        {
            Name = name;
            ReferencedSchema = referencedSchema;
            ReferencedTable = referencedTable;
            Columns = new List<string>();
            ReferencedColumns = new List<string>();
        }

        public string Name { get; private set; }
        public string ReferencedSchema { get; private set; }
        public string ReferencedTable { get; private set; }
        public List<string> Columns { get; private set; }
        public List<string> ReferencedColumns { get; private set; }
        public ReferentialAction DeleteAction { get; internal set; }
        public ReferentialAction UpdateAction { get; internal set; }
        public bool NotForReplication { get; internal set; }

        /// <summary>
        /// NoCheck: created WITH NOCHECK (not trusted); Disabled: NOCHECK CONSTRAINT afterwards.
        /// </summary>
        public bool NoCheck { get; internal set; }
        public bool Disabled { get; internal set; }

        internal string GetSQL()
        {
            var sb = new StringBuilder();
            sb.Append("CONSTRAINT [");
            sb.Append(Name.Replace("]", "]]"));
            sb.Append("] FOREIGN KEY (");
            sb.Append(ColumnList(Columns));
            sb.Append(") REFERENCES ");
            sb.Append(IdentifierNameUtils.BuildFullyQualifiedName(ReferencedSchema, ReferencedTable));
            sb.Append(" (");
            sb.Append(ColumnList(ReferencedColumns));
            sb.Append(")");
            if (DeleteAction != ReferentialAction.NoAction)
            {
                sb.Append(" ON DELETE ");
                sb.Append(ActionSQL(DeleteAction));
            }
            if (UpdateAction != ReferentialAction.NoAction)
            {
                sb.Append(" ON UPDATE ");
                sb.Append(ActionSQL(UpdateAction));
            }
            if (NotForReplication) sb.Append(" NOT FOR REPLICATION");
            return sb.ToString();
        }

        private static string ColumnList(List<string> columns)
        {
            var names = new List<string>();
            foreach (var c in columns) names.Add("[" + c.Replace("]", "]]") + "]");
            return string.Join(", ", names.ToArray());
        }

        private static string ActionSQL(ReferentialAction action)
        {
            switch (action)
            {
                case ReferentialAction.Cascade: return "CASCADE";
                case ReferentialAction.SetNull: return "SET NULL";
                case ReferentialAction.SetDefault: return "SET DEFAULT";
                default: return "NO ACTION";
            }
        }
    }
}
