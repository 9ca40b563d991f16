/*
 * A table candidate, also a table data type, filled in by adding foreign keys, indexes,
 * statistics, triggers and constraints one at a time.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ITableCandidate : ITableDataType, IDbObject
	{
		IEnumerable<IForeignKey> ForeignKeys { get; }
		void AddForeignKey(IForeignKey foreignKey);
		void AddIndex(IIndexCandidate indexCandidate);
		void AddStatistic(IStatisticCandidate statisticCandidate);
		void AddTrigger(ITriggerCandidate triggerCandidate);
		bool HasTriggers { get; }
		void AddConstraint(IConstraintCandidate checkConstraint);
	}
}
