/*
 * Declares a table that accepts foreign keys, indexes, statistics and triggers through its Add
 * methods and suggests join candidates against another table.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public interface ITableCandidate : ITableDataType
    {
        IList<ICandidate> JoinSuggestions(ITableCandidate joinedTable);

        IList<IForeignKey> ForeignKeys { get; }

        void AddForeignKey(IForeignKey c);

        void AddIndex(IIndexCandidate indexCandidate);

        void AddStatistic(IStatisticCandidate statisticCandidate);

        void AddTrigger(ITriggerCandidate triggerCandidate);
    }
}
