/*
 * Orders completion candidates: first by a fixed rank for each object type, then columns by owner
 * and by position or name, parameters by their declared order, and everything else by completion
 * name. The OrderColumnsAlphabetically option, read once in the constructor, switches columns and
 * parameters to name order. CompareCandidates has the shape of a Comparison<ICandidate>, and
 * CandidateRank is static, needing no options.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Metadata
{
	public class CandidateComparer
	{
		/// <summary>
		/// Captured at construction, so a later change to the engine options does not reach an
		/// existing comparer.
		/// </summary>
		readonly bool m_OrderColumnsAlphabetically;

		public CandidateComparer(IEngineOptions engineOptions)
		{
			m_OrderColumnsAlphabetically = engineOptions.OrderColumnsAlphabetically;
		}

		public int CompareCandidates(ICandidate x, ICandidate y)
		{
			var rankX = CandidateRank(x);
			var rankY = CandidateRank(y);
			// Lower rank sorts first; ranks lie between -2 and 10000, so the subtraction cannot
			// overflow, and Sign maps it to -1, 0 or 1, e.g. Alias (3) against Column (4) gives
			// -1.
			if (rankX != rankY)
				return System.Math.Sign(rankX - rankY);

			// Null candidates share rank 0 and sort ahead of multi-column join conditions.
			if (x == null || y == null)
				return x == null ? (y == null ? 0 : -1) : 1;

			// Two columns go to ColumnComparer, which groups them by owner before ordering within
			// a table.
			if (x.ObjectType == SqlPromptObjectType.Column && y.ObjectType == SqlPromptObjectType.Column)
				return ColumnComparer(x, y);

			// sort ordinal candidates by their ordinal order (if alphabetising is turned off)
			var parameterCandidateX = x as IParameterCandidate;
			var parameterCandidateY = y as IParameterCandidate;
			// With alphabetical ordering off, parameters with ParameterOrder 2 and 1 compare as 1,
			// keeping declared order; otherwise they fall through to the name comparison.
			if (parameterCandidateX != null && parameterCandidateY != null && !m_OrderColumnsAlphabetically)
				return parameterCandidateX.ParameterOrder.CompareTo(parameterCandidateY.ParameterOrder);

			// Remaining ties, including different types sharing a rank such as Index and Sequence,
			// are broken by a case-insensitive invariant comparison of CompletionName.
			return System.StringComparer.InvariantCultureIgnoreCase.Compare(x.CompletionName, y.CompletionName);
		}

		public static int CandidateRank(ICandidate x)
		{
			// Null ranks 0, the same as MultiColumnJoinCondition; the null check in
			// CompareCandidates then puts it first within that rank.
			if (x == null)
				return 0;
			switch (x.ObjectType)
			{
					// These are not candidate objects, but show up when inserting something.
				case SqlPromptObjectType.AllNonAggregatedColumns:
					return -2;
				case SqlPromptObjectType.StringLiteral:
					return -1;

					// These show up first when joining tables.
				case SqlPromptObjectType.MultiColumnJoinCondition:
					return 0;
				case SqlPromptObjectType.FkRelatedJoinCondition:
					return 1;
				case SqlPromptObjectType.JoinCondition:
					return 2;

				case SqlPromptObjectType.Alias:
					return 3;

				case SqlPromptObjectType.Column:
					return 4;

				case SqlPromptObjectType.Statistic:
					return 5;

				case SqlPromptObjectType.Index:
				case SqlPromptObjectType.Sequence:
					return 6;

				case SqlPromptObjectType.Table:
					// A table that is also an ITBVAliasCandidate ranks 3 and sorts with aliases,
					// ahead of columns, instead of at 7 with other tables.
					return x is Metadata_Interfaces.ITBVAliasCandidate ? 3 : 7;
				case SqlPromptObjectType.TableSynonym:
					return 8;

				case SqlPromptObjectType.View:
					return 10;
				case SqlPromptObjectType.ViewSynonym:
					return 11;

				case SqlPromptObjectType.ClrProperty:
					return 18;
				case SqlPromptObjectType.ClrInstanceMethod:
				case SqlPromptObjectType.ClrStaticMethod:
					return 19;
				case SqlPromptObjectType.ScalarFunction:
				case SqlPromptObjectType.AggregateFunction:
					return 20;
				case SqlPromptObjectType.ScalarFunctionSynonym:
					return 21;

				case SqlPromptObjectType.TableValuedFunction:
					return 30;
				case SqlPromptObjectType.TableValuedFunctionSynonym:
					return 31;

				case SqlPromptObjectType.DataType:
					return 35;
				case SqlPromptObjectType.ClrDataType:
					return 36;

				case SqlPromptObjectType.StoredProcedure:
					return 40;
				case SqlPromptObjectType.ProcedureSynonym:
					return 41;

				case SqlPromptObjectType.Cursor:
					return 43;

				case SqlPromptObjectType.Trigger:
					return 44;
				case SqlPromptObjectType.Queue:
					return 45;
				case SqlPromptObjectType.Service:
					return 46;
				case SqlPromptObjectType.Contract:
					return 47;
				case SqlPromptObjectType.MessageType:
					return 48;
				case SqlPromptObjectType.XmlSchemaCollection:
					return 49;

				case SqlPromptObjectType.DanglingSynonym:
					return 50;

				case SqlPromptObjectType.Schema:
					return 55;
				case SqlPromptObjectType.User:
					return 60;
				case SqlPromptObjectType.Role:
					return 61;
				case SqlPromptObjectType.Transaction:
					return 62;

				case SqlPromptObjectType.Database:
					return 65;
				case SqlPromptObjectType.LinkedServer:
					return 68;

				case SqlPromptObjectType.BuiltInScalarFunction:
					return 69;
				case SqlPromptObjectType.BuiltInTableValuedFunction:
					return 70;

				case SqlPromptObjectType.ReservedWord:
					return 80;
				case SqlPromptObjectType.Collation:
					return 90;

				case SqlPromptObjectType.CheckConstraint:
					return 100;
				case SqlPromptObjectType.UniqueConstraint:
					return 101;
				case SqlPromptObjectType.DefaultConstraint:
					return 102;
				case SqlPromptObjectType.ForeignKey:
					return 103;
				case SqlPromptObjectType.PrimaryKey:
					return 104;
				case SqlPromptObjectType.Snippet:
					return 200;



				// Types without a case rank 10000 and sort after every listed type.
				default:
					return 10000;
			}
		}

		/// <summary>
		/// Owner name comes first, case-insensitively, so columns of one table stay together; e.g.
		/// with alphabetical ordering off, t.b at ColumnIndex 0 precedes t.a at ColumnIndex 1.
		/// </summary>
		private int ColumnComparer(ICandidate x, ICandidate y)
		{
			var result = System.StringComparer.InvariantCultureIgnoreCase.Compare(x.OwnerCandidateName, y.OwnerCandidateName);
			if (result != 0)
				return result;

			var columnOrderX = x as IColumnCandidate;
			var columnOrderY = y as IColumnCandidate;

			// If either candidate is not an IColumnCandidate, ordering by index is skipped and
			// names decide.
			if (columnOrderX != null && columnOrderY != null && !m_OrderColumnsAlphabetically)
				return columnOrderX.ColumnIndex.CompareTo(columnOrderY.ColumnIndex);

			return System.StringComparer.InvariantCultureIgnoreCase.Compare(x.CompletionName, y.CompletionName);
		}

	}
}
