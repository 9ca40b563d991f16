/*
 * Turns a table difference into ALTER TABLE and COMMENT statements, naming the table through the
 * script's mapped fully qualified name. GetSql runs fixed stages in order: storage changes, one
 * combined ALTER TABLE of other attribute clauses, default partition attributes, a column
 * encryption rekey, then the table comment. A stage adds nothing when its part of the difference
 * is unchanged, so an unchanged table yields an empty list. Attribute values are taken from the
 * source object.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyTableAction : ModifyAction<ITable, TableDifference>
    {

        #region Constructor(s)
        internal ModifyTableAction( TableDifference difference, SyncScriptInformation scriptinfo ) : base( difference, scriptinfo )
        { }
        #endregion

        public override ActionType ActionType { get { return ActionType.ModifyTable; } }

        internal override IList<string> GetSql()
        {

            var stmts = new List<string>();

            if( Difference.Storage.ComparisonStatus == ComparisonStatus.Different )
            {
                stmts.AddRange( GetAlterStorage( Difference.Storage ) );
            }
            var tmp = GetOtherAlterClauses();
            // GetOtherAlterClauses returns a trimmed string, so an empty result means no clause
            // applied and no bare ALTER TABLE is emitted.
            if( tmp.Length > 0 )
            {
                stmts.Add( "ALTER TABLE " + ScriptInfo.GetMappedFQN( Difference.ObjectInTarget ) + " " + tmp );
            }

            stmts.AddRange( GetModifyDefaultClauses() );
            stmts.AddRange(GetEncryptionModificationClauses());

            if (Difference.CommentDifferent)
                stmts.Add($"COMMENT ON TABLE {ScriptInfo.GetMappedFQN(Difference.ObjectInTarget)} IS '{Difference.ObjectInSource.Comment?.Replace("'", "''")}'");

            return stmts;
        }

        private IEnumerable<string> GetModifyDefaultClauses()
        {
            var terms = GetModifyDefaultTerms(Difference).ToList();
            if (!terms.Any())
                yield break;
            // All collected terms are joined with spaces into one statement. Unlike the other
            // statements here, it ends in a semicolon.
            yield return $"ALTER TABLE {ScriptInfo.GetMappedFQN(Difference.ObjectInTarget)} MODIFY DEFAULT ATTRIBUTES {string.Join(" ", terms)};";
        }

        private IEnumerable<string> GetModifyDefaultTerms(TableDifference Difference)
        {
            var table = Difference.ObjectInSource;
            // This is the only term. It is produced when partition indexing differs, the source
            // value is not None, and the storage partitioning option is on, giving INDEXING
            // followed by the enum name.
            if (Difference.PartitionIndexingDifferent && table.PartitionIndexing != PartitionIndexing.None && ScriptInfo.Options.HasStorageOption(Option.IncludeStoragePartitioning))
                yield return $"INDEXING {table.PartitionIndexing}";
        }

        private IEnumerable<string> GetEncryptionModificationClauses()
        {
            // Only the first encrypted column on each side counts: one from the target objects of
            // the column differences, one from the source objects. If either side has none,
            // nothing is emitted.
            var sourceColumn = Difference.Columns.Select(x => x.ObjectInTarget).FirstOrDefault(x => x != null && x.Encrypt);
            var targetColumn = Difference.Columns.Select(x => x.ObjectInSource).FirstOrDefault(x => x != null && x.Encrypt);

            if (sourceColumn != null && targetColumn != null)
            {
                var changeEncryptAlgorithm = sourceColumn.EncryptAlgorithm != targetColumn.EncryptAlgorithm;
                var changeIntegrityAlgorithm = sourceColumn.IntegrityAlgorithm != targetColumn.IntegrityAlgorithm;
                if (changeEncryptAlgorithm || changeIntegrityAlgorithm)
                {
                    // The quoted values come from the column taken from ObjectInSource. When only
                    // the integrity algorithm changed, REKEY is followed by just that quoted
                    // algorithm.
                    var encryptAlgorithmClause = changeEncryptAlgorithm ? $" USING '{targetColumn.EncryptAlgorithm}'" : string.Empty;
                    var integrityAlgorithmClause= changeIntegrityAlgorithm ? $" '{targetColumn.IntegrityAlgorithm}'" : string.Empty;
                    yield return $"ALTER TABLE {ScriptInfo.GetMappedFQN(Difference.ObjectInTarget)} REKEY{encryptAlgorithmClause}{integrityAlgorithmClause}";
                }                
            }            
        }

        private IEnumerable<string> GetAlterStorage( DatabaseObjectStorageDifference diff )
        {
            return ModifyTableStorageHelper.GetStorageAlterTable( ScriptInfo.GetMappedFQN( Difference.ObjectInTarget ), ScriptInfo, diff );
        }

        private string GetOtherAlterClauses()
        {
            // Every clause appended below ends in a space so clauses can simply be concatenated.
            // The final Trim removes the trailing space.
            var tw = new StringWriter();
            var source = Difference.ObjectInSource;

            if( Difference.CacheDifferent )
                tw.Append( source.Cache ? "CACHE " : "NOCACHE " );

            // Parallel settings are skipped entirely when IgnoreParallel is set. Otherwise a
            // change in either degree or instances rewrites both from the source.
            if( !ScriptInfo.Options[Option.IgnoreParallel] )
            {
                if( Difference.ParallelDegreeDifferent || Difference.ParallelInstancesDifferent )
                {
                    tw.Append( SchemaCompare.Scripters.ParallelScripter.GetParallelClause( source.ParallelDegree, source.ParallelInstances, true ) );
                    tw.Append( ' ' );
                }
            }

            if( Difference.RowMovementDifferent )
                tw.Append( source.RowMovement ? "ENABLE ROW MOVEMENT " : "DISABLE ROW MOVEMENT " );
            if( Difference.RowArchivalDifferent )
                tw.Append( source.RowArchival ? "ROW ARCHIVAL " : "NO ROW ARCHIVAL " );

            // External-table clauses need the location option off and an external-information
            // difference marked Different. Each part is then added only if its own flag is set.
            if( !ScriptInfo.Options[Option.IgnoreExternalTableLocation] && Difference.ExternalInformation != null && Difference.ExternalInformation.ComparisonStatus == ComparisonStatus.Different )
            {
                if( Difference.ExternalInformation.ExternalAccessParametersDifferent )
                    tw.AppendFormat( "ACCESS PARAMETERS ({0}) ", source.ExternalInformation.ExternalAccessParameters );

                if( Difference.ExternalInformation.ExternalDefaultDirectoryDifferent )
                    tw.AppendFormat( "DEFAULT DIRECTORY {0} ", source.ExternalInformation.ExternalDefaultDirectory );

                if( Difference.ExternalInformation.ExternalLocationsDifferent )
                    tw.AppendFormat( "LOCATION ({0}) ", string.Join( ", ", source.ExternalInformation.ExternalLocations.Values.Select( x => $"'{x}'" ) ) );

                if( Difference.ExternalInformation.ExternalRejectLimitDifferent )
                    tw.AppendFormat("REJECT LIMIT {0} ", source.ExternalInformation.ExternalRejectLimit.HasValue ? source.ExternalInformation.ExternalRejectLimit.ToString() : "UNLIMITED");
            }
            // In-memory clauses go into the same buffer, and so into the same ALTER TABLE, only
            // when the target version supports column-level in-memory.
            if(ScriptInfo.TargetDatabaseVersion.SupportsColumnLevelInMemory())
                InMemoryClauseScripter.AppendAlterInMemoryClause(tw, Difference);
            return tw.ToString().Trim();
        }
    }
}
