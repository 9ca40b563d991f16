/*
 * Represents a table-valued user data type owned by a schema. It holds a table id and a column
 * list filled through AddColumn. It always reports DataType as its object type and is never
 * parametrizable.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using System.Collections.Generic;

    public class TableValuedDataTypeCandidate : DataTypeCandidateBase, ITableValuedDataTypeCandidate
    {
        private readonly int m_TableId;
        private readonly List<IColumnCandidate> m_Columns = new List<IColumnCandidate>();

        public TableValuedDataTypeCandidate(string name, ISchemaCandidate schema, int tableId)
            : base(name, schema)
        {
            m_TableId = tableId;
        }

        public int TableId { get { return m_TableId; } }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.DataType; }
        }

        public ISchemaCandidate Schema
        {
            // Null when the owner is not an ISchemaCandidate.
            get { return OwnerCandidate as ISchemaCandidate; }
        }

        public bool Parametrizable { get { return false; } }

        public IEnumerable<IColumnCandidate> Columns
        {
            get { return m_Columns; }
        }

        /// <summary>
        /// Appends with no duplicate check. Columns exposes this same list in insertion order.
        /// </summary>
        public void AddColumn(IColumnCandidate columnCandidate)
        {
            m_Columns.Add(columnCandidate);
        }
    }
}
