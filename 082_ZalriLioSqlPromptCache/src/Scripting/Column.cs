using System.Text;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// A column of a scripted table or view, with its bindings and full-text settings.
    /// </summary>
    internal sealed class Column
    {
        public Column(ViewTable parent, string name, string typeName, IScalarDataTypeSize scalarDataTypeSize)
        {
            Parent = parent;
            Name = name;
            TypeName = typeName;
            ScalarDataTypeSize = scalarDataTypeSize;
        }

        public ViewTable Parent { get; private set; }
        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public string TypeSchema { get; internal set; }
        public IScalarDataTypeSize ScalarDataTypeSize { get; private set; }
        public SqlType SqlType => Datatype.GetSqlType(TypeName);
        public bool AllowNulls { get; internal set; }
        public bool RowGUIDCol { get; internal set; }
        public bool Filestream { get; internal set; }
        public bool Sparse { get; internal set; }
        public string Collation { get; internal set; }
        public bool Identity { get; internal set; }
        public string IdentitySeed { get; internal set; }
        public string IdentityIncrement { get; internal set; }
        public bool NotForReplication { get; internal set; }
        public string ComputedText { get; internal set; }
        public bool Persisted { get; internal set; }
        public string DefaultConstraintName { get; internal set; }
        public string DefaultText { get; internal set; }

        /// <summary>
        /// Names of a bound rule and a bound default object (sp_bindrule, sp_bindefault).
        /// </summary>
        public string Rule { get; internal set; }
        public string Default { get; internal set; }

        public RelationalIndex FilestreamUniqueIndex { get; internal set; }

        public bool FullTextIndexed { get; internal set; }
        public int FullTextLanguage { get; internal set; }
        public string FullTextTypeColumn { get; internal set; }

        /// <summary>
        /// The column's definition in CREATE TABLE. includeFullDefinition adds identity,
        /// replication, ROWGUIDCOL and default constraint clauses; ignoreCollation leaves the
        /// collation out.
        /// </summary>
        internal string GetSQL(bool includeFullDefinition, bool ignoreCollation)
        {
            var sb = new StringBuilder();
            sb.Append("[");
            sb.Append(Name.Replace("]", "]]"));
            sb.Append("]");
            if (ComputedText != null)
            {
                sb.Append(" AS ");
                sb.Append(ComputedText);
                if (Persisted)
                {
                    sb.Append(" PERSISTED");
                    if (!AllowNulls) sb.Append(" NOT NULL");
                }
                return sb.ToString();
            }
            sb.Append(" ");
            if (!string.IsNullOrEmpty(TypeSchema))
            {
                sb.Append(IdentifierNameUtils.ForceEscapeName(TypeSchema));
                sb.Append(".");
                sb.Append(IdentifierNameUtils.ForceEscapeName(TypeName));
            }
            else
            {
                sb.Append(TypeFormatter.FormatDataType(TypeName, ScalarDataTypeSize));
            }
            if (Filestream) sb.Append(" FILESTREAM");
            if (!ignoreCollation && !string.IsNullOrEmpty(Collation))
            {
                sb.Append(" COLLATE ");
                sb.Append(Collation);
            }
            if (Sparse) sb.Append(" SPARSE");
            sb.Append(AllowNulls ? " NULL" : " NOT NULL");
            if (includeFullDefinition)
            {
                if (Identity)
                {
                    sb.Append(" IDENTITY(");
                    sb.Append(IdentitySeed);
                    sb.Append(", ");
                    sb.Append(IdentityIncrement);
                    sb.Append(")");
                }
                if (NotForReplication) sb.Append(" NOT FOR REPLICATION");
                if (RowGUIDCol) sb.Append(" ROWGUIDCOL");
                if (!string.IsNullOrEmpty(DefaultText))
                {
                    if (!string.IsNullOrEmpty(DefaultConstraintName))
                    {
                        sb.Append(" CONSTRAINT [");
                        sb.Append(DefaultConstraintName.Replace("]", "]]"));
                        sb.Append("]");
                    }
                    sb.Append(" DEFAULT ");
                    sb.Append(DefaultText);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds the column to its object's full-text index; the index itself is written first.
        /// </summary>
        internal string FullTextSQL()
        {
            var sb = new StringBuilder();
            if (Parent.ServerVersion <= Metadata.ServerVersion.Sql2000)
            {
                sb.Append("EXEC sp_fulltext_column N'");
                sb.Append(Parent.FullyQualifiedName);
                sb.Append("', N'");
                sb.Append(Name);
                sb.Append("', 'add', ");
                sb.Append(FullTextLanguage);
                if (FullTextTypeColumn != null)
                {
                    sb.Append(", N'");
                    sb.Append(FullTextTypeColumn);
                    sb.Append("'");
                }
            }
            else
            {
                sb.Append("ALTER FULLTEXT INDEX ON ");
                sb.Append(Parent.FullyQualifiedName);
                sb.Append(" ADD ([");
                sb.Append(Name.Replace("]", "]]"));
                sb.Append("]");
                if (FullTextTypeColumn != null)
                {
                    sb.Append(" TYPE COLUMN [");
                    sb.Append(FullTextTypeColumn.Replace("]", "]]"));
                    sb.Append("]");
                }
                sb.Append(" LANGUAGE ");
                sb.Append(FullTextLanguage);
                sb.Append(")");
            }
            sb.AppendLine();
            sb.AppendLine("GO");
            return sb.ToString();
        }
    }
}
