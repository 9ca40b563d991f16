/*
 * Turns an index difference into ALTER INDEX statements that move the existing target index toward
 * the source definition. GetSql gathers visibility, storage and parallel changes into one combined
 * ALTER INDEX in a shared writer. It then adds separate statements for marking the index unusable
 * and for renaming it. Storage changes go through AddAlterStorage, which uses RequireRebuild to
 * choose between a REBUILD with the source's full storage and an in-place storage clause. Nothing
 * is produced when the target index is absent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyIndexAction: ModifyAction<IIndex, IndexDifference>
    {
        internal ModifyIndexAction(IndexDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo) {}

        /// <summary>
        /// Gets the kind of action this is.
        /// </summary>
        public override ActionType ActionType
        {
            get { return ActionType.ModifyIndex; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification="Should accept only if you implement my commment")]
        internal override IList<string> GetSql()
        {
            // Produces Alter Index
            var retVal = new List<string>();
            // Newly added index has ObjInTarget as null
            if (Difference.ObjectInTarget == null)
            {
                return retVal;
            }

            // Set once any clause follows the ALTER INDEX prefix; the writer is added to the
            // result only when this is true, so a bare prefix is never emitted.
            bool needAlterIndex = false;
            
            var sw = new ZalriLio.Oracle.Utils.StringWriter();
            sw.Append("ALTER INDEX ");
            sw.Append(Difference.ObjectInTarget.FullyQualifiedName);
            // Visibility is scripted only for targets at ElevenG or later; older targets skip this
            // change.
            if (ScriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG && Difference.VisibleDifferent)
            {
                sw.Append(Difference.ObjectInSource.Visible ? " VISIBLE" : " INVISIBLE");
                needAlterIndex = true;
            }

            if (ScriptInfo.Options.HasAnyStorageOption())
            {
                var storageDiff = Difference.Storage;
                // A storage difference contributes a clause only when some storage option is
                // enabled, its status is Different and it is not partitioned.
                if (storageDiff is { ComparisonStatus: ComparisonStatus.Different } && !(storageDiff is PartitionedIndexStorageDifference))
                {
                    sw.Append(' ');
                    AddAlterStorage(sw, Difference.Storage);
                    needAlterIndex = true;
                }
            }

            // The source object is not there, so do nothing
            if (Difference.ObjectInSource == null)
            {
                // With no source index the method returns an empty list, and any clause already in
                // the writer is dropped.
                return retVal;
            }

            if (!ScriptInfo.Options[Option.IgnoreParallel] &&
                (Difference.ParallelDegreeDifferent || Difference.ParallelInstancesDifferent))
            {
                // Parallel settings join the combined statement only if nothing else was written
                // to it; otherwise they get their own statement. E.g. a visibility change plus a
                // parallel change yields the separate parallel statement first, then ALTER INDEX x
                // INVISIBLE, because the combined statement is added afterwards.
                if (!needAlterIndex)
                {
                    sw.Append(' ');
                    sw.Append(ParallelScripter.GetParallelClause(Difference.ObjectInSource.ParallelDegree,
                        Difference.ObjectInSource.ParallelInstances, true));
                    needAlterIndex = true;
                }
                else
                {
                    retVal.Add(string.Format(ScriptInfo.Culture, "ALTER INDEX {0} {1}",
                        Difference.ObjectInTarget.FullyQualifiedName, ParallelScripter.GetParallelClause(Difference.ObjectInSource.ParallelDegree,
                        Difference.ObjectInSource.ParallelInstances, true)));
                }
            }
            
            if (needAlterIndex)
            {
                retVal.Add(sw.ToString());
            }

            // Only a change to unusable is scripted; an index that is unusable in the target but
            // not in the source gets no statement here.
            if (Difference.UnusableDifferent && Difference.ObjectInSource.Unusable)
            {
                retVal.Add(string.Format(ScriptInfo.Culture, "ALTER INDEX {0} UNUSABLE", 
                                         Difference.ObjectInTarget.FullyQualifiedName));
            }

            if (Difference.NameDifferent)
            {
                string desiredName = Difference.ObjectInSource.Name;

                // When the script settings call for a generated name for this index, the rename
                // uses a temporary name from NameGenerator instead of the source name.
                if (ScriptInfo.UseGeneratedNameForIndex(ScriptInfo.GetMappedFQN(Difference.ObjectInSource)))
                {
                    desiredName = NameGenerator.GenerateTempName();
                }

                retVal.Add(string.Format(ScriptInfo.Culture, "ALTER INDEX {0} RENAME TO {1}",
                    Difference.ObjectInTarget.FullyQualifiedName,
                    StringUtils.QualifyName(desiredName)));
            }

            return retVal;
        }

        private void AddAlterStorage(ZalriLio.Oracle.Utils.IndentWriter sw, IndexStorageDifference diff)
        {
            // Partitioned index storage gets no clause at all; the caller does not pass it.
            if (diff is PartitionedIndexStorageDifference)
            {
                return;
            }
            if (RequireRebuild(diff))
            {
                AddRebuildIndex(sw, diff);
            }
            else
            {
                sw.Append(StorageScripter.GetStorageSql(ScriptInfo, new Scripters.AlterSegmentStorage(diff)));
            }
        }

        /// <summary>
        /// A change to tablespace, PCTFREE or compression level needs a rebuild; other storage
        /// differences are altered in place.
        /// </summary>
        private static bool RequireRebuild(IndexStorageDifference diff)
        {
            return diff.TablespaceDifferent || diff.PctFreeDifferent || diff.CompressionLevelDifferent; 
        }

        private void AddRebuildIndex(ZalriLio.Oracle.Utils.IndentWriter sw, 
                                     IndexStorageDifference diff)
        {
            sw.Append("REBUILD ");
            // A rebuild scripts the source index's complete storage properties for the target
            // version, not just the attributes that differ.
            sw.Append(StorageScripter.GetStorageSql(ScriptInfo,diff.ObjectInSource, ScriptInfo.TargetDatabaseVersion, new StoragePropertiesScripter()));
        }
    }
}
