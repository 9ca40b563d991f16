/*
 * Works out foreign key work for one pair of matched tables, and for whole-table creates and
 * drops, writing the results into the ForeignKeysChanges, ExtendedPropertiesChanges and dependency
 * collector passed in. CalculateWorkTableForeignKeys first walks the source keys and queues a
 * create, a drop-and-recreate or a status-only alter for each. It then walks the target keys and
 * queues a drop for each one that has no source match. A key whose only differences are its
 * Disabled or No check status is altered in place; any other difference replaces it. Alters are
 * deduplicated through a set that lives as long as the calculator, so the set spans every table
 * pair it processes.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    public class ForeignKeyChangesCalculator
    {
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertiesChanges m_ExtendedProperties;
        private readonly ForeignKeysChanges m_ForeignKeysChanges;
        /// <summary>
        /// Holds the source keys already queued for alter. Because the set lives on the instance, a
        /// key met again in a later call is not queued a second time.
        /// </summary>
        private readonly HashSet<ForeignKey> m_AlteredForeignKeys = new HashSet<ForeignKey>();

        public ForeignKeyChangesCalculator(DependenciesCollector dependenciesCollector, Differences differences, ForeignKeysChanges foreignKeysChanges, ExtendedPropertiesChanges extendedProperties)
        {
            m_ForeignKeysChanges = foreignKeysChanges;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedProperties = extendedProperties;
        }

        public void CalculateWorkTableForeignKeys(Table sourceTable, Table targetTable, IDatabase targetDatabase, Options options, bool needToForceTableBodyAlter)
        {
            CreateForeignKeysForTarget(sourceTable, targetTable, targetDatabase, options, needToForceTableBodyAlter);
            DropForeignKeysWhichAreInTargetButNotInSource(sourceTable, targetTable, options);
        }

        private void CreateForeignKeysForTarget(Table sourceTable, Table targetTable, IDatabase targetDatabase, Options options, bool needToForceTableBodyAlter)
        {
            foreach (ForeignKey fk1 in sourceTable.ForeignKeys)
            {
                // Matching depends on the options. A null result means the target has no
                // counterpart, and the source key is created as it is.
                ForeignKey fk2 = targetTable.ForeignKeys.GetMatchForSystemNameableObject(fk1, options);
                bool needToCreate = fk2 == null;

                ForeignKeys createList = m_ForeignKeysChanges.ForeignKeysToCreate;
                if (needToCreate)
                {
                    createList.AddIfNotExists(fk1);
                }
                else
                {
                    List<EqualityDifference> differences = fk1.CompareWith(fk2, options).ToList();

                    // Any difference outside the two status flags forces a drop of the target key
                    // and a create of the source key. For example, differences of {Disabled} go to
                    // the alter branch, while {Disabled plus any other named difference} end up
                    // here.
                    if (differences.Any(x => !DiffIsForeignKeyStatus(x)))
                    {
                        createList.AddIfNotExists(fk1);
                        m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(fk2);

                        // Properties attached to the key are queued for creation along with it.
                        // These are the properties on the source table at CONSTRAINT level whose
                        // Level2Name equals the key's name under exact, case-sensitive string
                        // comparison.
                        IEnumerable<ExtendedProperty> extPropertiesToCreate = fk1.DefinedTable.ExtendedProperties.Where(p => p.Level2Type == "CONSTRAINT").Where(p => p.Level2Name == fk1.Name);
                        foreach (ExtendedProperty prop in extPropertiesToCreate)
                        {
                            m_ExtendedProperties.PropertiesToCreate.AddIfNotExists(prop);
                        }
                    }
                    else if (differences.Any(DiffIsForeignKeyStatus))
                    {
                        // Add returns false for a key already in the set, which keeps a second
                        // alter entry for the same key out of ForeignKeysToAlter.
                        if (m_AlteredForeignKeys.Add(fk1))
                        {
                            m_ForeignKeysChanges.ForeignKeysToAlter.Add(ObjectToAlter.Create(fk1, fk2, differences));
                        }
                    }
                    else
                    {
                        // With no differences at all, the key is only queued again when the table
                        // body is being rebuilt.
                        ExplicitlyDefineForeignKeyIfTableWillBeRebuilt(targetTable, targetDatabase, needToForceTableBodyAlter, fk2, fk1);
                    }
                }
            }
        }

        private bool DiffIsForeignKeyStatus(EqualityDifference x)
        {
            return x.Name == "Disabled" || x.Name == "No check";
        }

        private void ExplicitlyDefineForeignKeyIfTableWillBeRebuilt(Table targetTable, IDatabase targetDatabase, bool needToForceTableBodyAlter, ForeignKey fk2, ForeignKey fk1)
        {
            // All three conditions must hold: the table is being forced through a body alter, the
            // target is a script folder, and the key's script text lies inside the table's script.
            // Only a create is queued here, with no matching drop.
            if (needToForceTableBodyAlter && targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder && targetTable.ScriptSource.IsCovering(fk2.ScriptSource))
            {
                m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(fk1);
            }
        }

        private void DropForeignKeysWhichAreInTargetButNotInSource(Table sourceTable, Table targetTable, Options options)
        {
            // This is the reverse pass: the loop runs over target keys and looks for their matches
            // in the source, so fk1 here is a target key.
            foreach (var fk1 in targetTable.ForeignKeys)
            {
                var fk2 = sourceTable.ForeignKeys.GetMatchForSystemNameableObject(fk1, options);

                if (fk2 == null)
                {
                    m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(fk1);
                }
            }
        }

        public void AddForeignKeys(ForeignKeys foreignKeys)
        {
            foreach (ForeignKey fk1 in foreignKeys)
            {
                m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(fk1);
            }
        }

        public void DropForeignKeys(ForeignKeys keys, Difference tableDifference)
        {
            foreach (ForeignKey fkey in keys)
            {
                m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(fkey);
                // Each dropped key also links the difference of the table that defines it to
                // tableDifference, for the UI.
                m_DependenciesCollector.AddDependencyForUi(m_Differences.GetDifferenceFromObject(fkey.DefinedTable), tableDifference);
            }
        }
    }
}
