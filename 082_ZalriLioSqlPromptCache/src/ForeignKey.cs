/*
 * Models a foreign key as the table that owns it plus an ordered list of column pairs. The first
 * pair added fixes the other table, taken from the pair's Right column. It also registers the key
 * with that table, so both tables can reach it.
 */
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Formats;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache
{
    public class ForeignKey : CandidateBase, IForeignKey
    {
        private readonly IList<Pair<IColumnCandidate, IColumnCandidate>> m_keys = new List<Pair<IColumnCandidate, IColumnCandidate>>();
        private readonly ITableCandidate m_owner;
        /// <summary>
        /// Exposed as Right; it stays null until the first AddPairColumns call.
        /// </summary>
        private ITableCandidate m_leftTable;

        public ForeignKey(int id, string name, ITableCandidate owner) : base(name)
        {
            m_owner = owner;
        }

        public void AddPairColumns(Pair<IColumnCandidate, IColumnCandidate> pair)
        {
            // Only the first pair sets the table and calls AddForeignKey, so the key is registered
            // once however many column pairs it has.
            if (m_leftTable == null)
            {
                m_leftTable = (ITableCandidate) pair.Right.TableOwner;
                m_leftTable.AddForeignKey(this);
            }
            m_keys.Add(pair);
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.ForeignKey; }
        }

        public IList<Pair<IColumnCandidate, IColumnCandidate>> ForeignKeys
        {
            get { return m_keys; }
        }

        public bool UsesTable(ITableCandidate table)
        {
            // Compares by reference; before any pair is added Right is null.
            return Left == table || Right == table;
        }

        public ITableCandidate Left
        {
            get { return m_owner; }
        }

        public ITableCandidate Right
        {
            get { return m_leftTable; }
        }

        public IDbObject Owner
        {
            get { return m_owner; }
        }

        public string Description { get; set; }
    }
}
