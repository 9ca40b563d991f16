using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// Base of the scripted index kinds (relational, XML, spatial, statistics). GetSQL returns the
    /// statement without the leading CREATE; the option writers end each option with ", ".
    /// </summary>
    internal abstract class Index
    {
        protected Index(ViewTable parent, string name)
        {
            Parent = parent;
            Name = name;
            IndexColumns = new List<IndexColumn>();
        }

        public ViewTable Parent { get; private set; }
        public string Name { get; private set; }
        public List<IndexColumn> IndexColumns { get; internal set; }
        public bool ColumnstoreIndex { get; set; }
        public bool IsPartitioned { get; set; }
        public string FileGroup { get; set; }
        public int FillFactor { get; set; }
        public bool PadIndex { get; set; }
        public bool IgnoreDupKey { get; set; }
        public bool NoRecompute { get; set; }
        public bool DisallowRowLocks { get; set; }
        public bool DisallowPageLocks { get; set; }

        /// <summary>
        /// Set once the index has been written inside CREATE TABLE.
        /// </summary>
        public bool AlreadyDone { get; set; }

        public bool Statistics => this is Statistics;

        internal abstract string GetSQL();

        /// <summary>
        /// Writes " ([a], [b] DESC)" and, for included columns, " INCLUDE ([c])".
        /// </summary>
        protected void SqlAddFields(StringBuilder sb)
        {
            var keys = new List<string>();
            var included = new List<string>();
            foreach (var ic in IndexColumns)
            {
                var name = "[" + ic.Column.Name.Replace("]", "]]") + "]";
                if (ic.Included)
                {
                    included.Add(name);
                }
                else
                {
                    keys.Add(ic.Descending ? name + " DESC" : name);
                }
            }
            if (keys.Count > 0)
            {
                sb.Append(" (");
                sb.Append(string.Join(", ", keys.ToArray()));
                sb.Append(")");
            }
            if (included.Count > 0)
            {
                sb.Append(" INCLUDE (");
                sb.Append(string.Join(", ", included.ToArray()));
                sb.Append(")");
            }
        }

        /// <summary>
        /// Only options that differ from the server defaults are written.
        /// </summary>
        protected void SqlAddIndexOptions(StringBuilder sb)
        {
            if (PadIndex) sb.Append("PAD_INDEX = ON, ");
            if (FillFactor > 0 && FillFactor < 100) sb.AppendFormat("FILLFACTOR = {0}, ", FillFactor);
            if (IgnoreDupKey) sb.Append("IGNORE_DUP_KEY = ON, ");
            if (NoRecompute && !Statistics) sb.Append("STATISTICS_NORECOMPUTE = ON, ");
            if (DisallowRowLocks) sb.Append("ALLOW_ROW_LOCKS = OFF, ");
            if (DisallowPageLocks) sb.Append("ALLOW_PAGE_LOCKS = OFF, ");
        }

        protected void SqlAddFileGroup(StringBuilder sb)
        {
            if (string.IsNullOrEmpty(FileGroup) == false)
            {
                sb.Append(" ON [");
                sb.Append(FileGroup.Replace("]", "]]"));
                sb.Append("]");
            }
        }
    }
}
