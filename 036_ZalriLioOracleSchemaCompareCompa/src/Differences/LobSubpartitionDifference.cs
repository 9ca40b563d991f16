/*
 * Decides whether a LOB subpartition differs between source and target, keeping one flag each for
 * LOB type, SecureFile setting and tablespace. CompareProperties reads both objects and compares a
 * property only when the storage options in the comparison state ask for it; an unchecked property
 * stays false. The other two overrides set every flag true without looking at options.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(ILobSubpartition))]
    public sealed class LobSubpartitionDifference : ObjectDifference<ILobSubpartition>
    {
        internal LobSubpartitionDifference(DatabaseComparison comparison, ILobSubpartition source, ILobSubpartition target)
            : base(comparison, source, target)
        {
        }

        public bool LobTypeDifferent { get; private set; }


        public bool SecureFileDifferent { get; private set; }


        public bool TablespaceDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var status = ComparisonStatus.Equal;

            // LOB type and SecureFile checks share one gate, while tablespace uses its own; with
            // only IncludeStorageTablespace on, differing LOB types still leave the result Equal.
            LobTypeDifferent = state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]
                ? ObjectInSource.LobType != ObjectInTarget.LobType
                : false;

            SecureFileDifferent = state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning]
                ? ObjectInSource.SecureFile != ObjectInTarget.SecureFile
                : false;

            TablespaceDifferent = state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]
                ? ObjectInSource.Tablespace != ObjectInTarget.Tablespace
                : false;

            // The status is still Equal here, so any set flag alone makes it Different.
            if (status == ComparisonStatus.Equal)
                if (LobTypeDifferent || SecureFileDifferent || TablespaceDifferent)
                    status = ComparisonStatus.Different;

            return status;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            // No option is checked here, unlike in CompareProperties.
            LobTypeDifferent = true;
            SecureFileDifferent = true;
            TablespaceDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            LobTypeDifferent = true;
            SecureFileDifferent = true;
            TablespaceDifferent = true;
        }
    }
}
