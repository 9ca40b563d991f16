/*
 * Describes one table column for completion. It holds the column's data type, size, index and
 * flags, and takes its owner, qualifier and system flag from the owning table. Completion text is
 * built by the completer's qualified-column method, and FkRelatedColumns walks the owning table's
 * foreign keys to find partner columns.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class ColumnCandidate : DbObjectBase, IColumnCandidate
	{
		public override IDbObject Owner => (IDbObject)TableOwner;

		public ColumnCandidate(string name, ITableDataType owner, IScalarDataType scalarDataType, int colIndex, bool isIdentityColumn, bool isComputedColumn, bool isNullable, IScalarDataTypeSize scalarDataTypeSize)
			: base(name)
		{
			// Only owner is checked here, because Owner, OwnerCandidate, CandidateToQualifyWith
			// and HasSystemObjectFlag all read TableOwner. The other arguments are stored without
			// checks.
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			TableOwner = owner;
			DataType = scalarDataType;
			ColumnIndex = colIndex;
			IsIdentityColumn = isIdentityColumn;
			ScalarDataTypeSize = scalarDataTypeSize;
			IsComputedColumn = isComputedColumn;
			IsNullable = isNullable;
		}

        /// <summary>
        /// Reads through Owner, so a column takes on its table's system flag.
        /// </summary>
        public override bool HasSystemObjectFlag => Owner.HasSystemObjectFlag;

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.Column; }
		}

		public override ICandidate OwnerCandidate { get { return TableOwner as ICandidate; } }

		public bool IsPrimaryKeyColumn { get; set; }

		IDbObject IDbObject.Owner => TableOwner as IDbObject;

		public ICandidate CandidateToQualifyWith => OwnerCandidate;

		public IScalarDataType DataType { get; }
		public IScalarDataTypeSize ScalarDataTypeSize { get; }

		public bool IsForeignKeyColumn { get; set; }

		public bool IsIdentityColumn { get; }

		public bool IsComputedColumn { get; }

		public bool IsNullable { get; }

		public int ColumnIndex { get; set; }

		public ITableDataType TableOwner { get; }

		/// <summary>
		/// Lazily yields the column on the opposite side of each foreign-key pair that contains
		/// this column, compared with ==. An owner that is not a TableCandidate yields nothing.
		/// </summary>
		public IEnumerable<IColumnCandidate> FkRelatedColumns(bool includePartialForeignKeyMatched)
		{
			if (TableOwner is TableCandidate tableOwner)
			{
				foreach (var key in tableOwner.ForeignKeys)
				{
					// Keys with more than one column pair are skipped unless partial matches are
					// requested. For example, a key pairing (A,X) and (B,Y) yields X for A only
					// when includePartialForeignKeyMatched is true.
					if (key.ForeignKeys.Count > 1 && !includePartialForeignKeyMatched)
					{
						continue;
					}

					foreach (var columnCandidatePair in key.ForeignKeys)
					{
						if ((columnCandidatePair.Left == this))
						{
							yield return columnCandidatePair.Right;
						}

						if (columnCandidatePair.Right == this)
						{
							yield return columnCandidatePair.Left;
						}
					}
				}
			}
		}

		public override System.Drawing.Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("ColumnNormal");
		}

		public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
		{
			return new IndexedCompletionFragment(
				completer.CompleteQualifiedColumn(context.Node, this, false, false, context.DefaultDatabase),
				context.StartIndex,
				context.EndIndex);
		}
	}
}
