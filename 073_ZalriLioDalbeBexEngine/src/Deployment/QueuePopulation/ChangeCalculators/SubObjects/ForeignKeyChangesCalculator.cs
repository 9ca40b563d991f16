/*
 * Works out foreign-key changes between a source and a target table and records them in a shared
 * ForeignKeysChanges as keys to create, drop or alter. CalculateWork first walks the source keys,
 * matching each to a target key with the options-driven name lookup, then walks the target keys to
 * find those with no source match. A key that differs in more than its enabled and check states is
 * rebuilt as a drop plus a create. A key that differs only in those states is altered.
 * AddForeignKeys, AddForeignKey and DropForeignKey let callers queue keys directly into the same
 * collections.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects {
    internal class ForeignKeyChangesCalculator {
        readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        readonly ForeignKeysChanges m_ForeignKeysChanges;
        readonly Options m_Options;
        /// <summary>
        /// When true, a matched key with no differences may still be queued for create while the
        /// table body is being re-altered.
        /// </summary>
        readonly bool m_GeneratingScriptActions;

        public ForeignKeyChangesCalculator(ForeignKeysChanges foreignKeysChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, bool generatingScriptActions) {
            m_ForeignKeysChanges = foreignKeysChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// The create pass runs first. The drop pass only adds target keys with no source match, so
        /// it never repeats a drop queued by a rebuild.
        /// </summary>
        public void CalculateWork(Table sourceTable, Table targetTable, bool needToForceTableBodyAlter, ComparisonContext context) {
            CreateForeignKeysForTarget(sourceTable, targetTable, needToForceTableBodyAlter, context);
            DropForeignKeysWhichAreInTargetButNotInSource(sourceTable, targetTable);
        }

        void CreateForeignKeysForTarget(Table sourceTable, Table targetTable, bool needToForceTableBodyAlter, ComparisonContext context) {
            foreach (var sourceFk in sourceTable.ForeignKeys) {
                var targetFk = targetTable.ForeignKeys.GetMatchForSystemNameableObject(sourceFk, m_Options);

                if (targetFk == null) {
                    m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(sourceFk);
                    continue;
                }

                var differences = sourceFk.CompareWith(targetFk, context).ToList();

                // Any difference other than "Disabled" or "No check" needs a drop and create. For
                // example, differences named "Disabled" and some other name lead to a rebuild, not
                // an alter.
                if (differences.Any(x => x.Name != "Disabled" && x.Name != "No check")) {
                    QueueObjectForRebuild(sourceFk, targetFk);
                    continue;
                }

                // This is reached only when every difference is one of those two states, so an
                // alter carrying the full difference list is enough.
                if (differences.Any(x => x.Name == "Disabled" || x.Name == "No check")) {
                    m_ForeignKeysChanges.ForeignKeysToAlter.Add(ObjectToAlter.Create(sourceFk, targetFk, differences));
                    continue;
                }

                // With no differences, the key is still queued for create when the table body must
                // be re-altered, script actions are being generated, and the target table's script
                // source covers the key's script source.
                if (needToForceTableBodyAlter && m_GeneratingScriptActions && targetTable.ScriptSource.IsCovering(targetFk.ScriptSource)) {
                    m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(sourceFk);
                }
            }
        }

        /// <summary>
        /// The source key is created and the target key dropped. The source key's extended
        /// properties are then handed on with null for the other two arguments.
        /// </summary>
        void QueueObjectForRebuild(ForeignKey sourceFk, ForeignKey targetFk) {
            m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(sourceFk);
            m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(targetFk);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceFk.ExtendedProperties, null, null);
        }

        /// <summary>
        /// This uses the same lookup and options as the create pass, so a key matched there is
        /// never dropped here.
        /// </summary>
        void DropForeignKeysWhichAreInTargetButNotInSource(Table sourceTable, Table targetTable) {
            foreach (var targetFk in targetTable.ForeignKeys) {
                var sourceFk = sourceTable.ForeignKeys.GetMatchForSystemNameableObject(targetFk, m_Options);

                if (sourceFk == null) {
                    m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(targetFk);
                }
            }
        }

        public void AddForeignKeys(ForeignKeys foreignKeys) {
            foreach (var foreignKey in foreignKeys) {
                AddForeignKey(foreignKey);
            }
        }

        public void AddForeignKey(ForeignKey foreignKey) {
            m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(foreignKey);
        }

        public void DropForeignKey(ForeignKey key) {
            m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(key);
        }
    }
}
