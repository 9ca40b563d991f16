/*
 * Extends typed info with column details: its name, the owning view or table with its owner,
 * qualified name and alias flag, computed-column text, primary and foreign key checks, and an
 * optional metadata field.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IColumnInfo : ISqlTypedInfo
    {
        string ColumnName { get; }
        bool HasOwningViewTable { get; }
        bool IsOwningViewTableAliased { get; }
        string ViewTableName { get; }
        string ViewTableOwner { get; }
        string QualifiedViewTableName { get; }
        bool IsComputed { get; }
        string ComputedText { get; }

        bool IsPrimaryKeyColumn();
        bool IsForeignKeyColumn();
        /// <summary>
        /// Check HasDalbeBexField before reading DalbeBexField.
        /// </summary>
        bool HasDalbeBexField { get; }
        Field DalbeBexField { get; }
    }
}
