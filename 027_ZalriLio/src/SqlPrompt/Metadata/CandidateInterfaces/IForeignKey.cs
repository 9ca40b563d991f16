/*
 * Describes a foreign key between an owning table and a referenced table as a list of column
 * pairs, with checks for whether a table or column takes part.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IForeignKey : IDbObject
	{
		ITableCandidate TableOwner { get; }
		ITableCandidate ReferencedTable { get; }

		IList<Pair<IColumnCandidate, IColumnCandidate>> ForeignKeys { get; }
		void AddPairColumns(Pair<IColumnCandidate, IColumnCandidate> pair);
		bool UsesTable(ITableCandidate table);
		bool UsesColumn(IColumnCandidate columnCandidate);
	}
}
