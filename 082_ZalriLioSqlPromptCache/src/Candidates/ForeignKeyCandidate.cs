/*
 * Models a table's foreign key as a list of column pairs and answers whether the key touches a
 * given table or column. The referenced table is learned from the first pair added. At that point
 * the key registers itself with that table, so both ends of the relationship can find it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SQLPrompt.Utilities;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class ForeignKeyCandidate : DbObjectBase, IForeignKey
    {
        private readonly IList<Pair<IColumnCandidate, IColumnCandidate>> _foreignKeys = new List<Pair<IColumnCandidate, IColumnCandidate>>();

        public ForeignKeyCandidate(int id, string name, ITableCandidate owner) : base(name)
        {
            TableOwner = owner;
        }

        public ITableCandidate TableOwner { get; }
        public ITableCandidate ReferencedTable { get; private set; }
        public override IDbObject Owner => TableOwner;
        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.ForeignKey;
        public IList<Pair<IColumnCandidate, IColumnCandidate>> ForeignKeys => _foreignKeys;

        public void AddPairColumns(Pair<IColumnCandidate, IColumnCandidate> pair)
        {
            // Only the first pair sets the referenced table, taken from the right-hand column's
            // table, and registers this key there. Later pairs are just appended, so this method
            // registers the key with that table once.
            if (ReferencedTable == null)
            {
                ReferencedTable = (ITableCandidate)pair.Right.TableOwner;
                ReferencedTable.AddForeignKey(this);
            }
            _foreignKeys.Add(pair);
        }

        public bool UsesTable(ITableCandidate table)
        {
            return TableOwner == table || ReferencedTable == table;
        }

        public bool UsesColumn(IColumnCandidate columnCandidate)
        {
            // A null column never matches.
            if(columnCandidate == null)
            {
                return false;
            }

            // A column matches if it equals either side of any pair.
            return _foreignKeys.Any(x => columnCandidate.Equals(x.Left) || columnCandidate.Equals(x.Right));
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("ForeignKeyNormal");
        }
    }
}
