/*
 * Represents a cursor as a table-valued, non-scalar candidate whose columns live in a collection
 * passed in by the caller. AddColumn writes into that collection keyed by column name, and Columns
 * reads its values back.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    public class CursorCandidate : CandidateBase, ICursorCandidate
    {
        private readonly ICandidateCollection<IColumnCandidate> m_Columns;

        public CursorCandidate(ICandidateCollection<IColumnCandidate> columns) : base("Cursor")
        {
            m_Columns = columns;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Cursor; }
        }

        public string TypeName
        {
            get { return "Cursor"; }
        }

        public bool IsScalar
        {
            get { return false; }
        }

        public bool IsTableValued
        {
            get { return true; }
        }

        public IEnumerable<IColumnCandidate> Columns
        {
            get { return m_Columns.Values; }
        }

        public void AddColumn(IColumnCandidate columnCandidate)
        {
            // Each entry is keyed by the column's own name, so the collection's handling of a
            // repeated name decides what adding a duplicate column does.
            m_Columns.Add(columnCandidate.Name, columnCandidate);
        }
    }
}
