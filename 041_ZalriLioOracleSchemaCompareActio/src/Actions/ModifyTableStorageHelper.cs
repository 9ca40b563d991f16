/*
 * Turns a storage difference between a source and target Oracle table into ALTER statements that
 * each begin with a caller-supplied prefix. GetStorageAlter chooses a helper by the kind of
 * difference: heap table, index-organized table, or partitioned heap table, which only changes
 * automatic partitioning. Each helper first works out the set of segments that must be physically
 * moved. From that set it builds a single MOVE clause, then builds in-place ALTER clauses for the
 * remaining differences, leaving out what the MOVE already covers. The nested script-info classes
 * adapt source storage or differences to the scripter interfaces, nulling out any property that
 * should not appear in the generated clause.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;
using System;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	/// <summary>
	/// Assembles table storage ALTER statements; the private nested types exist only to feed
	/// StorageScripter.
	/// </summary>
	internal static class ModifyTableStorageHelper
	{
		public static IList<string> GetStorageAlterTable(string tableName, IScriptInformation scriptInfo, DatabaseObjectStorageDifference diff)
		{
			// The trailing space matters because each clause is appended directly after the
			// prefix, for example "ALTER TABLE T " followed by "MOVE ...".
			return GetStorageAlter(string.Format("ALTER TABLE {0} ", tableName), scriptInfo, diff);
		}

		/// <summary>
		/// Returns one string per statement. The prefix is reused and the buffer is cut back to its
		/// length after each statement, so every statement starts the same way.
		/// </summary>
		public static IList<string> GetStorageAlter(string alterBeginning, IScriptInformation scriptInfo, DatabaseObjectStorageDifference diff)
		{
			List<string> inlineScripts = new List<string>();
			StringWriter alterScript = new StringWriter(alterBeginning);
			// Saved so the buffer can be rewound to just the prefix after each statement, and so
			// an empty clause can be spotted.
			int alterBeginningLength = alterScript.Length;

			StorageScriptHelperHelper helper;
			if (diff.HeapTableStorageDifference != null)
				helper = new HeapTableStorageScript(diff.HeapTableStorageDifference);
			else if (diff.IotStorageDifference != null)
				helper = new IndexOrganizedTableStorageScript(diff.IotStorageDifference);
			else
			{
				// Neither a heap nor an IOT difference is present, so the partitioned-heap
				// difference is read. Only the automatic/manual setting is scripted here.
				if (diff.PartitionedHeapTableStorageDifference.IsAutomaticDifferent)
				{
					bool? isAutomatic = (diff.ObjectInSource as IPartitionedHeapTableStorage).IsAutomatic;
					// An unset source value yields an empty list rather than a statement.
					if (isAutomatic.HasValue)
					{
						alterScript.Append("SET PARTITIONING " + (isAutomatic.Value ? "AUTOMATIC" : "MANUAL"));
						inlineScripts.Add(alterScript.ToString());
					}
					return inlineScripts;
				}
				return new string[0];
			}

			// The move set has to be computed before both the MOVE clause and the other actions,
			// because each uses it to decide which segments it covers.
			var moveSegments = helper.GetMoveSegments();
			string moveSql = helper.GetMoveSegments(scriptInfo, moveSegments);
			if (moveSql.Length > 0)
			{
				alterScript.Append("MOVE " + moveSql);
				inlineScripts.Add(alterScript.ToString());
				// Cuts the buffer back to the prefix so the next clause does not follow the MOVE
				// text.
				alterScript.Length = alterBeginningLength;
			}

			foreach (string sql in helper.GetOtherActions(scriptInfo, moveSegments))
			{
				alterScript.Append(sql);
				// A helper may yield an empty clause. With prefix "ALTER TABLE T " (14 chars), an
				// empty clause leaves the length at 14 and no statement is added.
				if (alterScript.Length > alterBeginningLength)
				{
					inlineScripts.Add(alterScript.ToString());
					alterScript.Length = alterBeginningLength;
				}
			}

			return inlineScripts;
		}

		/// <summary>
		/// Presents a segment's source storage for a MOVE clause. When includeStorage is false,
		/// every storage attribute is null, so only the chosen LOB partitions are scripted.
		/// </summary>
		private class MoveSegmentStorage : ISegmentStorageScriptInfo, IStorageScriptInfo
		{
			private readonly DatabaseVersion m_Version;
			private readonly ISegmentStorage m_Storage;
			private readonly bool m_IncludeStorage;
			private readonly ICollection<ILobPartition> m_LobsToInclude;

			public MoveSegmentStorage(ISegmentStorage storage, bool includeStorage, ICollection<ILobPartition> lobPartitionsToInclude, DatabaseVersion targetVersion)
			{
				m_Version = targetVersion;
				m_Storage = storage;
				m_IncludeStorage = includeStorage;
				m_LobsToInclude = lobPartitionsToInclude;
			}

			#region IStorageScriptInfo Members
			public DatabaseVersion TargetVersion
			{
				get { return m_Version; }
			}

			public string Tablespace
			{
				get { return m_IncludeStorage ? m_Storage.Tablespace : null; }
			}

			public bool IncludeTablespace
			{
				// The tablespace is requested even when it is null. This is a switch on whether to
				// emit the clause, not the value itself.
				get { return true; }
			}

			public decimal? InitialExtent
			{
				get { return m_IncludeStorage ? m_Storage.InitialExtent : null; }
			}

			public decimal? NextExtent
			{
				get { return m_IncludeStorage ? m_Storage.NextExtent : null; }
			}

			public byte? PctIncrease
			{
				get { return m_IncludeStorage ? m_Storage.PctIncrease : null; }
			}

			public decimal? MinExtents
			{
				get { return m_IncludeStorage ? m_Storage.MinExtents : null; }
			}

			public decimal? MaxExtents
			{
				get { return m_IncludeStorage ? m_Storage.MaxExtents : null; }
			}

			public decimal? FreeLists
			{
				get { return m_IncludeStorage ? m_Storage.FreeLists : null; }
			}

			public decimal? FreelistGroups
			{
				get { return m_IncludeStorage ? m_Storage.FreelistGroups : null; }
			}

			public BufferPool? BufferPool
			{
				get { return m_IncludeStorage ? m_Storage.BufferPool : (BufferPool?)null; }
			}

			public bool? Logging
			{
				get { return m_IncludeStorage ? m_Storage.Logging : null; }
			}

			public byte? PctFree
			{
				get { return m_IncludeStorage ? m_Storage.PctFree : null; }
			}

			public byte? PctUsed
			{
				get { return m_IncludeStorage ? m_Storage.PctUsed : null; }
			}

			public byte? IniTrans
			{
				get { return m_IncludeStorage ? m_Storage.IniTrans : null; }
			}
			#endregion

			#region ISegmentStorageScriptInfo Members

			/// <summary>
			/// Only LOB partitions in the move set are emitted. Each is scripted as a full create
			/// clause in the Tablespace reported here, which is null when the table segment itself
			/// is not moving.
			/// </summary>
			public IEnumerable<ILobPartitionScriptInfo> LobPartitions
			{
				get
				{
					return m_Storage.LobPartitions
						.Where(p => m_LobsToInclude.Contains(p))
						.Select(p => new CreateLobPartition(p, m_Version, true, Tablespace));
				}
			}

			#endregion
		}

		/// <summary>
		/// Keeps its own copies of storage and flag because the base fields are private. It adds
		/// the heap-only compression level under the same include rule.
		/// </summary>
		private sealed class MoveHeapTableStorage : MoveSegmentStorage, IHeapTableStorageScriptInfo
		{
			private readonly IHeapTableStorage m_Storage;
			private readonly bool m_IncludeStorage;

			public MoveHeapTableStorage(IHeapTableStorage storage, bool includeStorage, ICollection<ILobPartition> lobPartitionsToInclude, DatabaseVersion targetVersion)
				: base(storage, includeStorage, lobPartitionsToInclude, targetVersion)
			{
				m_Storage = storage;
				m_IncludeStorage = includeStorage;
			}

			#region ICompressionScriptInfo Members
			public CompressionLevel CompressionLevel
			{
				get { return m_IncludeStorage ? m_Storage.CompressionLevel : null; }
			}
			#endregion
		}

		/// <summary>
		/// In-place ALTER for a heap table; compression is emitted only when it actually differs.
		/// </summary>
		private sealed class AlterHeapTableStorage : AlterSegmentStorage, IHeapTableStorageScriptInfo
		{
			private readonly HeapTableStorageDifference m_Difference;

			public AlterHeapTableStorage(HeapTableStorageDifference diff)
				: base(diff)
			{
				m_Difference = diff;
			}

			#region ICompressionScriptInfo Members

			public CompressionLevel CompressionLevel
			{
				get { return m_Difference.CompressionLevelDifferent ? m_Difference.ObjectInSource.CompressionLevel : null; }
			}

			#endregion
		}

		/// <summary>
		/// Adapts an IOT's source storage for MOVE. The index segment and overflow segment are
		/// switched on separately, and LOB partitions hang off the index storage.
		/// </summary>
		private sealed class MoveIndexOrganizedTableStorage : IIOTStorageScriptInfo
		{
			private readonly DatabaseVersion m_Version;
			private readonly IIOTStorage m_Storage;
			private readonly bool m_IncludeStorage;
			private readonly bool m_IncludeOverflow;
			private readonly ICollection<ILobPartition> m_LobsToInclude;

			public MoveIndexOrganizedTableStorage(IIOTStorage storage, bool includeIndexStorage, bool includeOverflowStorage, ICollection<ILobPartition> lobPartitionsToInclude, DatabaseVersion targetVersion)
			{
				m_Version = targetVersion;
				m_Storage = storage;
				m_IncludeStorage = includeIndexStorage;
				m_IncludeOverflow = includeOverflowStorage;
				m_LobsToInclude = lobPartitionsToInclude;
			}

			#region IIOTStorageScriptInfo Members
			public DatabaseVersion TargetVersion
			{
				get { return m_Version; }
			}

			public object IndexStorage
			{
				// A new wrapper is created on each read; it applies the same include flag and LOB
				// filter as the index settings.
				get { return new MoveSegmentStorage(m_Storage.IndexStorage, m_IncludeStorage, m_LobsToInclude, m_Version); }
			}

			public bool? MappingTable
			{
				get { return m_IncludeStorage ? (bool?)m_Storage.MappingTable : null; }
			}

			public byte? PctThreshold
			{
				get { return m_IncludeStorage ? (byte?)m_Storage.PctThreshold : null; }
			}

			public ISegmentStorageScriptInfo OverflowStorage
			{
				// A moved overflow segment is scripted with its full source storage instead of
				// only the changed attributes.
				get { return m_IncludeOverflow ? new CreateSegmentStorage(m_Storage.OverflowStorage, m_Version, true) : null; }
			}

			public string OverflowColumn
			{
				get { return m_IncludeOverflow ? m_Storage.OverflowColumn : null; }
			}
			#endregion
		}

		/// <summary>
		/// Script info with only the overflow segment set, so the scripter emits just an overflow
		/// storage clause; the caller turns it into an ADD.
		/// </summary>
		private sealed class AddOverflowSegmentScriptInfo : IIOTStorageScriptInfo
		{
			private readonly DatabaseVersion m_Version;
			private readonly ISegmentStorageScriptInfo m_StorageInfo;

			public AddOverflowSegmentScriptInfo(ISegmentStorage storage, DatabaseVersion targetVersion)
			{
				m_StorageInfo = new CreateSegmentStorage(storage, targetVersion, true);
				m_Version = targetVersion;
			}

			#region IIOTStorageScriptInfo Members

			public DatabaseVersion TargetVersion
			{
				get { return m_Version; }
			}

			public ISegmentStorageScriptInfo OverflowStorage
			{
				get { return m_StorageInfo; }
			}

			public object IndexStorage
			{
				get { return null; }
			}

			public bool? MappingTable
			{
				get { return null; }
			}

			public byte? PctThreshold
			{
				get { return null; }
			}

			public string OverflowColumn
			{
				get { return null; }
			}

			#endregion
		}

		/// <summary>
		/// In-place ALTER for an IOT. Each property is non-null only if its part (index or
		/// overflow) is included and that attribute actually differs.
		/// </summary>
		private sealed class AlterIndexOrganizedTableStorage : IIOTStorageScriptInfo
		{
			private readonly IotStorageDifference m_Difference;
			private readonly bool m_IncludeStorage;
			private readonly bool m_IncludeOverflow;

			public AlterIndexOrganizedTableStorage(IotStorageDifference difference, bool includeIndexStorage, bool includeOverflowStorage)
			{
				m_Difference = difference;
				m_IncludeStorage = includeIndexStorage;
				m_IncludeOverflow = includeOverflowStorage;
			}

			#region IIOTStorageScriptInfo Members
			public DatabaseVersion TargetVersion
			{
				get { return m_Difference.Comparison.Target.DatabaseVersion; }
			}

			public object IndexStorage
			{
				get { return m_IncludeStorage ? new AlterSegmentStorage(m_Difference.IndexStorage) : null; }
			}

			public bool? MappingTable
			{
				get { return m_IncludeStorage && m_Difference.MappingTableDifferent ? (bool?)m_Difference.ObjectInSource.MappingTable : null; }
			}

			public byte? PctThreshold
			{
				get { return m_IncludeStorage && m_Difference.PctThresholdDifferent ? (byte?)m_Difference.ObjectInSource.PctThreshold : null; }
			}

			public ISegmentStorageScriptInfo OverflowStorage
			{
				// An overflow segment that exists on only one side is not handled here; the add
				// case is scripted separately.
				get { return m_IncludeOverflow && m_Difference.OverflowStorage.ComparisonStatus == ComparisonStatus.Different ? new AlterSegmentStorage(m_Difference.OverflowStorage) : null; }
			}

			public string OverflowColumn
			{
				get { return m_IncludeOverflow && m_Difference.OverflowColumnDifferent ? m_Difference.ObjectInSource.OverflowColumn : null; }
			}
			#endregion
		}

		/// <summary>
		/// Base for the per-table-kind helpers. Callers run GetMoveSegments(), then the MOVE
		/// overload with that set, then GetOtherActions with the same set.
		/// </summary>
		private abstract class StorageScriptHelperHelper
		{
			public abstract ZalriLio.Shared.Utils.Collections.ISet<IDifference> GetMoveSegments();
			public abstract string GetMoveSegments(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments);
			public abstract IEnumerable<string> GetOtherActions(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments);

			/// <summary>
			/// Adds each LOB partition whose changes cannot be made in place. Because lob is typed
			/// LobPartitionDifference, the LOB-specific overload of RequireMoveSegment is used.
			/// </summary>
			protected static void GetMoveLobPartitions(ICollection<IDifference> moves, ISegmentStorageDifference diff)
			{
				foreach (LobPartitionDifference lob in diff.LobPartitions)
				{
					if (RequireMoveSegment(lob))
						moves.Add(lob);
				}
			}

			/// <summary>
			/// Combines a MODIFY line for each changed LOB partition not already moved into a
			/// single statement body. It yields at most one string and nothing when no partition
			/// needs altering.
			/// </summary>
			protected static IEnumerable<string> GetAlterLobPartitions(IScriptInformation scriptInfo, ISegmentStorageDifference diff, ICollection<IDifference> moveSegments)
			{
				var alterLobScript = new StringWriter();
				foreach (LobPartitionDifference lobDiff in diff.LobPartitions)
				{
					// Partitions present on only one side, and partitions already in the MOVE
					// clause, are skipped so no attribute is scripted twice.
					if (lobDiff.ComparisonStatus != ComparisonStatus.Different || moveSegments.Contains(lobDiff))
						continue;
					if (lobDiff.ObjectInSource.LobType != LobType.Varray)
					{
						string sql = StorageScripter.GetLobPartitionStorageSql(scriptInfo, new AlterLobPartition(lobDiff), true);
						if (sql.Length > 0)
						{
							// The STORE AS keyword in the LOB storage clause is removed because a
							// MODIFY of an existing LOB does not use it.
							alterLobScript.AppendLine("MODIFY " + sql.Replace("STORE AS", string.Empty));
						}
					}
					else
					{
						// VARRAY columns get a plain storage clause with a separate MODIFY VARRAY
						// prefix.
						string sql = StorageScripter.GetStorageSql(scriptInfo, new AlterLobPartition(lobDiff));
						if (sql.Length > 0)
						{
							alterLobScript.AppendLine("MODIFY VARRAY " + sql);
						}
					}
				}
				if (alterLobScript.Length > 0)
				{
					// Drops the newline after the final MODIFY so the statement ends cleanly.
					alterLobScript.RemoveLastNewline();
					yield return alterLobScript.ToString();
					alterLobScript.Length = 0;
				}
			}

			protected static bool RequireMoveSegment(IStorageDifference diff)
			{
				// Tablespace and freelist-group changes cannot be made in place, so they force a
				// MOVE. Only segments that exist on both sides (status Different) qualify.
				return diff.ComparisonStatus == ComparisonStatus.Different && (diff.TablespaceDifferent || diff.FreelistGroupsDifferent);
			}

			/// <summary>
			/// Besides index tablespace or freelist-group changes, a mapping-table change or an
			/// index compression change also forces a move of the IOT.
			/// </summary>
			protected static bool RequireMoveSegment(IotStorageDifference diff)
			{
				return diff.ComparisonStatus == ComparisonStatus.Different && (RequireMoveSegment(diff.IndexStorage) || diff.MappingTableDifferent || diff.IndexStorage.CompressionLevelDifferent);
			}

			/// <summary>
			/// LOB partitions also need a move when the SecureFile setting, in-row storage or chunk
			/// size changes.
			/// </summary>
			private static bool RequireMoveSegment(LobPartitionDifference diff)
			{
				return diff.ComparisonStatus == ComparisonStatus.Different && (RequireMoveSegment((IStorageDifference)diff) || diff.SecureFileDifferent || diff.InRowStorageDifferent || diff.ChunkDifferent);
			}
		}

		private sealed class HeapTableStorageScript : StorageScriptHelperHelper
		{
			private readonly HeapTableStorageDifference m_Diff;
			public HeapTableStorageScript(HeapTableStorageDifference diff)
			{
				m_Diff = diff;
			}

			public override ZalriLio.Shared.Utils.Collections.ISet<IDifference> GetMoveSegments()
			{
				// The set holds the table difference itself and any LOB partitions that must move.
				var moves = new Set<IDifference>();
				if (RequireMoveSegment(m_Diff))
					moves.Add(m_Diff);
				GetMoveLobPartitions(moves, m_Diff);

				return moves;
			}

			/// <summary>
			/// Pulls the source LOB partitions out of the move set. For example, if only one LOB's
			/// tablespace changed, the set is {lobDiff}, includeStorage is false, and the MOVE
			/// clause holds only that LOB's storage.
			/// </summary>
			public override string GetMoveSegments(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments)
			{
				if (moveSegments.Count > 0)
				{
					var lobSegments = new Set<ILobPartition>(moveSegments.Count);
					foreach (IDifference d in moveSegments)
					{
						// Items that are not LOB partition differences, such as the table
						// difference, fail this cast and are ignored.
						var ownerDiff = d as DifferenceBase<ILobPartition>;
						if (ownerDiff != null)
							lobSegments.Add(ownerDiff.ObjectInSource);
					}
					return StorageScripter.GetStorageSql(scriptInfo, new MoveHeapTableStorage(m_Diff.ObjectInSource, moveSegments.Contains(m_Diff), lobSegments, m_Diff.Comparison.Target.DatabaseVersion));
				}
				return string.Empty;
			}

			public override IEnumerable<string> GetOtherActions(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments)
			{
				// A moved table segment already has its full storage in the MOVE clause, so an
				// in-place ALTER would be redundant. The scripter may return an empty string,
				// which the caller drops.
				if (!moveSegments.Contains(m_Diff))
				{
					yield return StorageScripter.GetStorageSql(scriptInfo, new AlterHeapTableStorage(m_Diff));
				}

				foreach (string str in GetAlterLobPartitions(scriptInfo, m_Diff, moveSegments))
				{
					yield return str;
				}
			}
		}

		private sealed class IndexOrganizedTableStorageScript : StorageScriptHelperHelper
		{
			private readonly IotStorageDifference m_Diff;
			public IndexOrganizedTableStorageScript(IotStorageDifference diff)
			{
				m_Diff = diff;
			}

			/// <summary>
			/// An IOT can move its index segment and overflow segment independently, and the LOB
			/// partitions under the index storage are checked too.
			/// </summary>
			public override ZalriLio.Shared.Utils.Collections.ISet<IDifference> GetMoveSegments()
			{
				var moves = new Set<IDifference>();
				if (RequireMoveSegment(m_Diff))
					moves.Add(m_Diff);
				if (RequireMoveSegment(m_Diff.OverflowStorage))
					moves.Add(m_Diff.OverflowStorage);
				GetMoveLobPartitions(moves, m_Diff.IndexStorage);

				return moves;
			}

			public override string GetMoveSegments(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments)
			{
				if (moveSegments.Count > 0)
				{
					var lobs = new Set<ILobPartition>(moveSegments.Count);
					// OfType does the same filtering as the cast in the heap helper: only LOB
					// partition differences provide partitions to move.
					foreach (DifferenceBase<ILobPartition> ownerDif in moveSegments.OfType<DifferenceBase<ILobPartition>>())
					{
						lobs.Add(ownerDif.ObjectInSource);
					}

					return StorageScripter.GetStorageSql(scriptInfo, new MoveIndexOrganizedTableStorage(m_Diff.ObjectInSource, moveSegments.Contains(m_Diff), moveSegments.Contains(m_Diff.OverflowStorage), lobs, m_Diff.Comparison.Target.DatabaseVersion));
				}
				return string.Empty;
			}

			public override IEnumerable<string> GetOtherActions(IScriptInformation scriptInfo, ZalriLio.Shared.Utils.Collections.ISet<IDifference> moveSegments)
			{
				// A copy is used so that marking the added overflow as excluded does not change
				// moveSegments, which is still passed to the LOB step below.
				var diffsToExclude = new Set<IDifference>(moveSegments);
				if (m_Diff.OverflowStorage.ComparisonStatus == ComparisonStatus.OnlyInSource)
				{
					var alterScript = new StringWriter();
					alterScript.Append(StorageScripter.GetStorageSql(scriptInfo, new AddOverflowSegmentScriptInfo(m_Diff.OverflowStorage.ObjectInSource, m_Diff.Comparison.Target.DatabaseVersion)));
					// "ADD " is inserted at offset Environment.NewLine.Length, so the keyword
					// comes after a leading line break of that length in the scripted clause.
					alterScript.Insert(Environment.NewLine.Length, "ADD ");
					yield return alterScript.ToString();
					// Marked as handled so the ALTER below does not script the newly added
					// overflow segment a second time.
					diffsToExclude.Add(m_Diff.OverflowStorage);
				}
				bool includeIndex = !diffsToExclude.Contains(m_Diff);
				bool includeOverflow = !diffsToExclude.Contains(m_Diff.OverflowStorage);
				// When both the index and the overflow are moved or added, no in-place IOT ALTER
				// is produced.
				if (includeIndex || includeOverflow)
					yield return StorageScripter.GetStorageSql(scriptInfo, new AlterIndexOrganizedTableStorage(m_Diff, includeIndex, includeOverflow));

				// The original move set is passed, so LOBs already in the MOVE clause are skipped.
				foreach (string str in GetAlterLobPartitions(scriptInfo, m_Diff.IndexStorage, moveSegments))
				{
					yield return str;
				}
			}
		}
	}
}
