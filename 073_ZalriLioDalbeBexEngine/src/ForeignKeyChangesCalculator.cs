using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
   /// <summary>
   /// Adds to shared foreign key, extended property and dependency collections; AddIfNotExists
   /// prevents duplicates except in the alter list.
   /// </summary>
   public class ForeignKeyChangesCalculator
   {
      private readonly DependenciesCollector m_DependenciesCollector;
      private readonly Differences m_Differences;
      private readonly ExtendedPropertiesChanges m_ExtendedProperties;
      private readonly ForeignKeysChanges m_ForeignKeysChanges;

      public ForeignKeyChangesCalculator(DependenciesCollector dependenciesCollector, Differences differences,
                                         ForeignKeysChanges foreignKeysChanges,
                                         ExtendedPropertiesChanges extendedProperties)
      {
         m_ForeignKeysChanges = foreignKeysChanges;
         m_DependenciesCollector = dependenciesCollector;
         m_Differences = differences;
         m_ExtendedProperties = extendedProperties;
      }

      public void CalculateWorkTableForeignKeys(Table sourceTable, Table targetTable, IDatabase targetDatabase,
                                                Options options, bool needToForceTableBodyAlter)
      {
         CreateForeignKeysForTarget(sourceTable, targetTable, targetDatabase, options, needToForceTableBodyAlter);
         DropForeignKeysWhichAreInTargetButNotInSource(sourceTable, targetTable, options);
      }

      private void CreateForeignKeysForTarget(Table sourceTable, Table targetTable, IDatabase targetDatabase,
                                              Options options, bool needToForceTableBodyAlter)
      {
         foreach (var fk1 in sourceTable.ForeignKeys)
         {
            // A null match means the key has no counterpart in the target and is simply created.
            var fk2 = targetTable.ForeignKeys.GetMatchForSystemNameableObject(fk1, options);
            var fkFoundInNoDifference = fk2 == null;
            var foreignKeysToCreate = m_ForeignKeysChanges.ForeignKeysToCreate;
            if (fkFoundInNoDifference)
               foreignKeysToCreate.AddIfNotExists(fk1);
            else
            {
               var propertyDifferences = fk1.CompareWith(fk2, new ComparisonContext(options)).ToList();
               // Any difference other than enabled or check status forces a drop and recreate. The
               // key's CONSTRAINT-level extended properties are then created again, since they are
               // lost along with the constraint.
               if (propertyDifferences.Any(x => !DiffIsForeignKeyStatus(x)))
               {
                  foreignKeysToCreate.AddIfNotExists(fk1);
                  m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(fk2);
                  var extendedProperties = fk1.DefinedTable.ExtendedProperties.Where(p => p.Level2Type == "CONSTRAINT" && p.Level2Name == fk1.Name);
                  foreach (var extendedProperty in extendedProperties)
                     m_ExtendedProperties.PropertiesToCreate.AddIfNotExists(extendedProperty);
               }
               else if (propertyDifferences.Any(DiffIsForeignKeyStatus))
               {
                  m_ForeignKeysChanges.ForeignKeysToAlter.Add(ObjectToAlter.Create(fk1, fk2, propertyDifferences));
               }
               else
                  ExplicitlyDefineForeignKeyIfTableWillBeRebuilt(targetTable, targetDatabase, needToForceTableBodyAlter, fk2, fk1);
            }
         }
      }

      /// <summary>
      /// These names have to match the names of the EqualityDifference entries exactly.
      /// </summary>
      private bool DiffIsForeignKeyStatus(EqualityDifference x)
      {
         return x.Name == "Disabled" || x.Name == "No check";
      }

      /// <summary>
      /// Explicitly defines an FK if it will be deliberately destroyed when the table is rebuilt.
      /// </summary>
      /// <param name="targetTable">The target table.</param>
      /// <param name="targetDatabase">The target database.</param>
      /// <param name="needToForceTableBodyAlter">If set to <c>true</c> rebuilds the table.</param>
      /// <param name="targetForeignKey">The target foreign key.</param>
      /// <param name="sourceForeignKey">The source foreign key.</param>
      private void ExplicitlyDefineForeignKeyIfTableWillBeRebuilt(Table targetTable, IDatabase targetDatabase, bool needToForceTableBodyAlter, ForeignKey targetForeignKey, ForeignKey sourceForeignKey)
      {
         if (needToForceTableBodyAlter && targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder &&
             targetTable.ScriptSource.IsCovering(targetForeignKey.ScriptSource))
         {
            // but it isn't changing in any way - the fact that the table will be rebuilt will create an ALTER TABLE ... DROP CONSTRAINT
            m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(sourceForeignKey);
         }
      }

      private void DropForeignKeysWhichAreInTargetButNotInSource(Table sourceTable, Table targetTable, Options options)
      {
         foreach (ForeignKey fkFromTarget in targetTable.ForeignKeys)
         {
            var fkFound = sourceTable.ForeignKeys.GetMatchForSystemNameableObject(fkFromTarget, options);
            var noMatchingFK = fkFound == null;
            if (noMatchingFK)
               m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(fkFromTarget);
         }
      }

      public void AddForeignKeys(ForeignKeys foreignKeys)
      {
         foreach (var foreignKey in foreignKeys)
            m_ForeignKeysChanges.ForeignKeysToCreate.AddIfNotExists(foreignKey);
      }

      /// <summary>
      /// Also records a dependency between the key's defining table and tableDifference, so the key
      /// drop is ordered after the column work.
      /// </summary>
      public void DropForeignKeys(ForeignKeys keys, Difference tableDifference)
      {
         foreach (var foreignKey in keys)
         {
            m_ForeignKeysChanges.ForeignKeysToDrop.AddIfNotExists(foreignKey);
            // We need to ensure that when we drop a relationship we also drop
            // the column that participates in it (if in the relationship only, this
            // will happen).  We could have added the FK to the drops list 
            // before doing the work above on the columns, but
            // in order to achieve the a desired execution order (TableObjects.Drop then
            // TableDefinition.Drop), the FK needs to be added after the column work.
            // We simulate the correct execution order by applying dependency hints.
            m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(foreignKey.DefinedTable), tableDifference, false);
         }
      }
   }
}
