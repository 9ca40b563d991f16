/*
 * Builds the T-SQL fragment for a relational index, primary key or unique constraint from the
 * flags set on the object. GetSQL picks one of three forms: a CONSTRAINT clause, an inline INDEX
 * clause for memory-optimised tables, or an INDEX ... ON table clause. All three forms share
 * SqlAddIndexType for the CLUSTERED/NONCLUSTERED/HASH/COLUMNSTORE words. They also share
 * SqlAddMainIndexBody, which adds columns, filter, WITH options and the file group in that fixed
 * order. IsFilestreamUniqueIndex is computed lazily and cached in a nullable field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal sealed class RelationalIndex : Index
    {
        /// <summary>
        /// Null until IsFilestreamUniqueIndex is first read, then holds its answer; later flag
        /// changes are not reflected because the cache is never cleared.
        /// </summary>
        private bool? _isFilestreamIndex;

        public bool PrimaryKey { get; set; }
        public bool Clustered { get; set; }
        public bool HashIndex { get; set; }
        public bool Unique { get; set; }
        public bool UniqueConstraint { get; set; }
        public bool FullTextKey { get; set; }
        public Column PartitionedField { get; set; }
        public string Filter { get; set; }
        public SortedList<int, DataCompression> DataCompressionPartitions { get; set; }
        public int? BucketCount { get; set; }

        /// <summary>
        /// True only for a single-column primary key or unique constraint on a Table whose column
        /// is a non-nullable Guid marked RowGUIDCol. For example, a two-column key returns false at
        /// the first check without looking at the table.
        /// </summary>
        internal bool IsFilestreamUniqueIndex
        {
            get
            {
                // Work out the result once and cache it
                if (_isFilestreamIndex.HasValue == false)
                {
                    // If there isn't exactly one index column, it can't be a filestream
                    if (IndexColumns.Count != 1)
                    {
                        _isFilestreamIndex = false;
                        return false;
                    }

                    // The filestream-column shortcut applies only to Table parents; other parents
                    // fall through and get false from the final expression.
                    if (Parent is Table table)
                    {
                        // None of the columns on the table are filestream so this can't be a filestream index
                        if (table.Columns.Any(fsf => fsf.Filestream == true) == false)
                        {
                            _isFilestreamIndex = false;
                            return false;
                        }
                    }

                    var ic = IndexColumns[0];

                    _isFilestreamIndex = Parent is Table && (UniqueConstraint || PrimaryKey) && ic.Column.SqlType == SqlType.Guid
                        && ic.Column.RowGUIDCol && !ic.Column.AllowNulls;
                }

                // Return the cached result
                return _isFilestreamIndex.Value;
            }
        }

        internal RelationalIndex(ViewTable parent, string name) : base(parent, name) { }

        /// <summary>
        /// Constraints are tested first, so a primary key on a memory-optimised table still gets
        /// the CONSTRAINT form rather than the inline INDEX form.
        /// </summary>
        internal override string GetSQL()
        {
            if (UniqueConstraint || PrimaryKey)
            {
                return GetSqlForUniqueOrPrimary();
            }

            if (Parent is Table table && table.IsMemoryOptimised)
            {
                return GetSqlForInlineIndex();
            }
            
            return GetSqlForNormalIndex();
        }

        private string GetSqlForInlineIndex()
        {
            var sql = new StringBuilder();

            sql.Append("INDEX [");
            // Doubling each ']' keeps the bracket-quoted name valid, e.g. a]b becomes [a]]b].
            sql.Append(Name.Replace("]", "]]"));
            sql.Append("] ");
            SqlAddIndexType(sql);

            SqlAddMainIndexBody(sql);
            return sql.ToString();
        }

        /// <summary>
        /// Clustered wins over HashIndex when both are set. COLUMNSTORE is appended after either
        /// word, giving e.g. "CLUSTERED COLUMNSTORE" or "NONCLUSTERED HASH".
        /// </summary>
        private void SqlAddIndexType(StringBuilder sb)
        {
            if (Clustered)
            {
                sb.Append("CLUSTERED");
            }
            else if (HashIndex)
            {
                sb.Append("NONCLUSTERED HASH");
            }
            else
            {
                sb.Append("NONCLUSTERED");
            }

            if (ColumnstoreIndex)
            {
                sb.Append(" COLUMNSTORE");
            }
        }

        private string GetSqlForNormalIndex()
        {
            var sql = new StringBuilder();

            if (Unique)
            {
                sql.Append("UNIQUE ");
            }

            SqlAddIndexType(sql);
            sql.Append(" INDEX [");
            sql.Append(Name.Replace("]", "]]"));
            sql.Append("] ON ");
            // Unlike the inline form, this one names the target table explicitly after ON.
            sql.Append(Parent.FullyQualifiedName);

            SqlAddMainIndexBody(sql);
            return sql.ToString();
        }

        /// <summary>
        /// A non-null prefix goes inside the brackets before the escaped name. For example, prefix
        /// "tmp_" and name PK_X give "CONSTRAINT [tmp_PK_X] PRIMARY KEY CLUSTERED". A null prefix
        /// adds nothing.
        /// </summary>
        internal string GetSqlForUniqueOrPrimary(string temporaryConstraintPrefix = null)
        {
            var sql = new StringBuilder();

            sql.Append("CONSTRAINT [");
            sql.Append(temporaryConstraintPrefix);
            sql.Append(Name.Replace("]", "]]"));
            sql.Append("] ");
            sql.Append(PrimaryKey ? "PRIMARY KEY " : "UNIQUE ");
            SqlAddIndexType(sql);

            SqlAddMainIndexBody(sql);
            return sql.ToString();
        }

        private void SqlAddMainIndexBody(StringBuilder sb)
        {
            if (ShouldAddFields())
            {
                SqlAddFields(sb);
            }

            // The WHERE filter is scripted only when the server version's numeric value is at
            // least 3 and a filter is present.
            if ((int) Parent.ServerVersion >= 3 && (string.IsNullOrEmpty(Filter) == false))
            {
                sb.Append(" WHERE ");
                sb.Append(Filter);
            }

            // index options
            var indexOptions = new StringBuilder();

            SqlAddIndexOptions(indexOptions);

            // add the data compression and bucket count to the options
            var dataCompressionScript = DataCompressionHelper.GetDataCompressionSQL(IsPartitioned, DataCompressionPartitions, false, CompressionObjectType.Index);
            // Newlines in the compression script become spaces so the text stays inside the
            // single-line WITH list. The trailing ", " matches the separator that is trimmed
            // later.
            if (!string.IsNullOrEmpty(dataCompressionScript))
            {
                indexOptions.Append(dataCompressionScript.Replace(System.Environment.NewLine, " "));
                indexOptions.Append(", ");
            }

            if (HashIndex)
            {
                if (BucketCount.HasValue)
                {
                    // Bucket count is written only for hash indexes that have a value. For
                    // example, 1024 adds "BUCKET_COUNT = 1024, ".
                    indexOptions.AppendFormat("BUCKET_COUNT = {0}, ", BucketCount);
                }
            }


            if (indexOptions.Length > 0)
            {
                sb.Append(" WITH ");
                
                // Parentheses around the options are added only when the server version's numeric
                // value is above 1; otherwise the options follow WITH bare.
                if ((int) Parent.ServerVersion > 1)
                {
                    sb.Append("(");
                }

                // take out the last 2 characters (", ")
                if (indexOptions.Length > 1)
                {
                    // Drops the final ", ", so "BUCKET_COUNT = 1024, " becomes "BUCKET_COUNT =
                    // 1024".
                    indexOptions.Length -= 2;
                }

                sb.Append(indexOptions);

                if ((int) Parent.ServerVersion > 1)
                {
                    sb.Append(")");
                }
            }

            if (string.IsNullOrEmpty(FileGroup) == false)
            {
                sb.Append(" ON [");
                sb.Append(FileGroup.Replace("]", "]]"));
                sb.Append("]");

                // The partition column follows the file group only when the index is partitioned
                // and a column is set, giving e.g. ON [ps] ([Col]).
                if (IsPartitioned && (PartitionedField != null))
                {
                    sb.Append(" ([");
                    sb.Append(PartitionedField.Name);
                    sb.Append("])");
                }
            }
        }

        /// <summary>
        /// Returns false only for a clustered columnstore index; every other combination scripts
        /// the column list.
        /// </summary>
        private bool ShouldAddFields()
        {
            // we don't want to add fields to a clustered columnstore index - they are generated
            return !ColumnstoreIndex || ColumnstoreIndex && !Clustered;
        }
    }
}
