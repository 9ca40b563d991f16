/*
 * Builds join suggestions between two table sources. Multi-column foreign keys linking the
 * sources' underlying tables come first, as combined conditions. Then every left/right column pair
 * is classified by GetSuggestionType and yielded when it matches. The two sources themselves come
 * last. Both sources are required by the constructor and stay fixed, so JoinSuggestions can be
 * enumerated repeatedly.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Properties;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	public class JoinSuggestionPlaceholderCandidate : CandidateBase
	{
		private readonly ITableDataType left;
		private readonly ITableDataType right;

		public JoinSuggestionPlaceholderCandidate(ITableDataType left, ITableDataType right) : base("")
		{
			if (left == null)
			{
				throw new ArgumentNullException("left");
			}
			if (right == null)
			{
				throw new ArgumentNullException("right");
			}
			this.left = left;
			this.right = right;
		}

		/// <summary>
		/// Linear scan with case-sensitive ordinal comparison. Returns null when no column has that
		/// exact name.
		/// </summary>
		private static IColumnCandidate GetColumnByName(ITableDataType dataType, string columnName)
		{
			foreach (IColumnCandidate tableColumn in dataType.Columns)
			{
				if (tableColumn.Name == columnName)
				{
					return tableColumn;
				}
			}
			return null;
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.SameNameJoinSuggestion; }
		}

		public IEnumerable<ICandidate> JoinSuggestions(bool byName, bool byType, bool listMultiColFKindividualPairs)
		{
			// Reading Columns[0] needs at least one column. This check also skips the foreign key
			// pass when either source has fewer than two columns.
			if (left.Columns.Count >= 2 && right.Columns.Count >= 2)
			{
				// Check for foreign keys, and suggest them if they exist.
				var leftColumn = left.Columns[0] is ScriptedColumnCandidate ? ((ScriptedColumnCandidate)left.Columns[0]).DbColumn : left.Columns[0];
				// Scripted columns are unwrapped through DbColumn so the owner used below comes
				// from the wrapped column. A scripted column with nothing wrapped yields itself.
				var rightColumn = right.Columns[0] is ScriptedColumnCandidate ? ((ScriptedColumnCandidate)right.Columns[0]).DbColumn : right.Columns[0];

				var leftTableOwner = leftColumn.TableOwner as ITableCandidate;
				var rightTableOwner = rightColumn.TableOwner as ITableCandidate;

				// The foreign key pass runs only when both owners are ITableCandidate. Any other
				// owner makes the cast give null and skips it.
				if (leftTableOwner != null && rightTableOwner != null)
				{
					foreach (IForeignKey fk in leftTableOwner.ForeignKeys)
					{
						// Only keys that touch the right table and have more than one column pair
						// are combined here. Single-pair keys are left to the per-pair pass below.
						if (fk.UsesTable(rightTableOwner) && fk.ForeignKeys.Count > 1)
						{
							var foreignKeys = new List<ColumnJoinCandidate>();
							foreach (Pair<IColumnCandidate, IColumnCandidate> key in fk.ForeignKeys)
							{
								IColumnCandidate left, right;
								// The key's orientation relative to the two sources is unknown. If
								// the key's Left name exists in this.left, the pair is used as
								// given; otherwise it is swapped. The locals shadow the fields, so
								// the fields need this.
								if (GetColumnByName(this.left, key.Left.Name) != null)
								{
									left = GetColumnByName(this.left, key.Left.Name);
									right = GetColumnByName(this.right, key.Right.Name);
								}
								else
								{
									left = GetColumnByName(this.left, key.Right.Name);
									right = GetColumnByName(this.right, key.Left.Name);
								}

								// Key columns missing from either source are dropped, so a
								// combined condition can hold fewer pairs than the key.
								if (left != null && right != null)
								{
									foreignKeys.Add(new ColumnJoinCandidate(left, right, SqlPromptObjectType.ForeignKeyJoinSuggestion));
								}

							}
							// A key whose pairs were all dropped yields nothing.
							if (foreignKeys.Count > 0)
							{
								yield return new JoinConditionCandidate(foreignKeys);
							}
						}
					}
				}
			}

			var leftColumns = left.Columns;
			var rightColumns = right.Columns;

			// Every combination is classified, so 3 left and 4 right columns mean 12 calls to
			// GetSuggestionType.
			foreach (var leftColumn in leftColumns)
			{
				foreach (var rightColumn in rightColumns)
				{
					var type = GetSuggestionType(leftColumn, rightColumn, byName, byType, listMultiColFKindividualPairs);
					if (type == SqlPromptObjectType.None)
						continue;
					yield return new ColumnJoinCandidate(leftColumn, rightColumn, type);
				}
			}

			// Each source is yielded only if it is also an ICandidate.
			if (left is ICandidate)
				yield return left as ICandidate;
			if (right is ICandidate)
				yield return right as ICandidate;
		}

		/// <summary>
		/// Follows nested aliases to the innermost table source. An aliased column therefore
		/// reports the underlying table's TypeName.
		/// </summary>
		private static string GetDataType(IColumnCandidate column)
		{
			var columnTableOwner = column.TableOwner;
			while (columnTableOwner is TBVAliasCandidate)
			{
				columnTableOwner = ((TBVAliasCandidate)columnTableOwner).InnerTable;
			}
			return columnTableOwner.TypeName;
		}

		/// <summary>
		/// Precedence is a foreign key in either direction, then the same name, then the same data
		/// type name. Name and type matches both return SameNameJoinSuggestion, and None means the
		/// pair is not suggested.
		/// </summary>
		private SqlPromptObjectType GetSuggestionType(IColumnCandidate left, IColumnCandidate right, bool byName, bool byType, bool listMultiColFKindividualPairs)
		{
			var rightTableName = GetDataType(right);
			var leftTableName = GetDataType(left);
			foreach (var foreignKey in left.FkRelatedColumns(listMultiColFKindividualPairs))
			{
				// Both the related column's name and its owner's name must equal the other column
				// and its table type name. The == comparison is case-sensitive.
				if (foreignKey.Name == right.Name && foreignKey.Owner.Name == rightTableName)
				{
					return SqlPromptObjectType.ForeignKeyJoinSuggestion;
				}
			}

			foreach (var foreignKey in right.FkRelatedColumns(listMultiColFKindividualPairs))
			{
				if (foreignKey.Name == left.Name && foreignKey.Owner.Name == leftTableName)
				{
					return SqlPromptObjectType.ForeignKeyJoinSuggestion;
				}
			}


			// Name matching ignores case, so "OrderID" and "orderid" match.
			if (byName && string.Equals(left.Name, right.Name, StringComparison.OrdinalIgnoreCase))
			{
				return SqlPromptObjectType.SameNameJoinSuggestion;
			}
			// A null data type on either side rules out a type match.
			if (byType && (left.DataType != null) && (right.DataType != null) && (left.DataType.Name == right.DataType.Name))
			{
				return SqlPromptObjectType.SameNameJoinSuggestion;
			}
			return SqlPromptObjectType.None;
		}
	}
}
