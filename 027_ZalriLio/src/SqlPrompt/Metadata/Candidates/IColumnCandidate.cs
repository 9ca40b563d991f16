using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// ColumnIndex is zero-based, so the first column of a table is 0.
    /// </summary>
    public interface IColumnCandidate : IDbObject, ICandidate, IScalar
    {
        /// <summary>
        /// The index of the column, 0 is the first column of the table/database
        /// </summary>
        short ColumnIndex { get; set; }

        /// <summary>
        /// Returns the table candidate that this column is owned by. If none then an 'empty' ParentType result is returned.
        /// </summary>
        ITableDataType TableOwner { get; }

        /// <summary>
        /// A list of columns that are required to create a link via a foreign key
        /// </summary>
        IEnumerable<IColumnCandidate> FkRelatedColumns(bool listMultiColFKindividualPairs);

        /// <summary>
        /// Gets and sets a boolean to check whether the column is a primary key or not
        /// </summary>
        [DefaultValue(false)] bool IsPrimaryKeyColumn { get; set; }

        /// <summary>
        /// Gets and sets a boolean to check whether the column is a foreign key or not
        /// </summary>
        [DefaultValue(false)] bool IsForeignKeyColumn { get; set; }

        /// <summary>
        /// Gets a boolean to check whether the column is an identity column or not
        /// </summary>
        [DefaultValue(false)] bool IsIdentityColumn { get; }
    }
}
