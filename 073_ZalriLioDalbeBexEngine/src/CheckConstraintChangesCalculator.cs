/*
 * Works out which check constraints must be created or dropped for one table and records them in
 * the shared CheckConstraintsChanges given to the constructor. Every method only appends to that
 * object's create and drop lists. CalculateWorkTableCheckConstraints is the main path: it first
 * walks the source constraints to queue creates and drop-and-recreate pairs, then walks the target
 * table's constraints to drop those with no source match. The other public methods queue whole
 * sets, or the constraints touched by column changes, into the same lists, so results from several
 * calls add up.
 */
using System;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;

namespace ZalriLio.DalbeBex.Engine
{
   public class CheckConstraintChangesCalculator
   {
      /// <summary>
      /// Shared output lists: nothing is returned, and every call writes into this object.
      /// </summary>
      private readonly CheckConstraintsChanges m_CheckConstraintsChanges;

      public CheckConstraintChangesCalculator(CheckConstraintsChanges checkConstraintsChanges)
      {
         m_CheckConstraintsChanges = checkConstraintsChanges;
      }

      /// <summary>
      /// Reports whether a constraint moves between being written inside the table script and
      /// standalone. The XOR is true only when the two states differ. A constraint the table script
      /// covers now (true) that the rules will no longer inline (false) gives true. True with true,
      /// or false with false, gives false.
      /// </summary>
      private bool ChangeOfInlining(Table targetTable, CheckConstraint checkConstraint, Options options)
      {
         var inlineRules = InlineRules.Create(options, targetTable.Database.GetSupportedFeatures());
         // The constraint counts as inlined now when the table's script source covers the script
         // source of the constraint's definition.
         var previousInlinedState = targetTable.ScriptSource.IsCovering(checkConstraint.ScriptSourceForDefinition);
         var expectedInlinedState = inlineRules.WillBeInlined(checkConstraint);
         return previousInlinedState ^ expectedInlinedState;
      }

      /// <summary>
      /// Creates are worked out before drops. Both passes match with
      /// GetMatchForSystemNameableObject under the same options, so a constraint matched in the
      /// first pass is not dropped as unmatched in the second.
      /// </summary>
      public void CalculateWorkTableCheckConstraints(CheckConstraints sourceCheckConstraints, Table targetTable, DatabaseSource targetDatabaseSource, Options options, bool needToForceTableBodyAlter)
      {
         CalculateCreatesAndAlters(sourceCheckConstraints, targetTable, targetDatabaseSource, options, needToForceTableBodyAlter);
         CalculateDrops(sourceCheckConstraints, targetTable, options);
      }

      private void CalculateCreatesAndAlters(IDatabaseObjects<CheckConstraint> sourceCheckConstraints, Table targetTable, DatabaseSource targetDatabaseSource, Options options, bool needToForceTableBodyAlter)
      {
         foreach (var sourceCheckConstraint in sourceCheckConstraints)
         {
            // Null means the target table has no counterpart, so the source constraint is only
            // created.
            var matchingTargetCheckConstraint = targetTable.CheckConstraints.GetMatchForSystemNameableObject(sourceCheckConstraint, options);
            var targetCheckConstraintsChangesCreate = m_CheckConstraintsChanges.CheckConstraintsToCreate;
            if (matchingTargetCheckConstraint == null)
            {
               targetCheckConstraintsChangesCreate.AddIfNotExists(sourceCheckConstraint);
            }
            else
            {
               var targetCheckConstraintsChangesDrop = m_CheckConstraintsChanges.CheckConstraintsToDrop;
               // A differing definition is not altered in place: the target constraint is queued
               // for drop and the source one for create.
               if (!sourceCheckConstraint.Equals(matchingTargetCheckConstraint, options))
               {
                  targetCheckConstraintsChangesCreate.AddIfNotExists(sourceCheckConstraint);
                  targetCheckConstraintsChangesDrop.AddIfNotExists(matchingTargetCheckConstraint);
               }
               else if (needToForceTableBodyAlter)
               {
                  // When the table body must be altered, an identical constraint that sits inside
                  // the table script of a script folder target is queued for create again, with no
                  // drop. Constraints defined outside the table script are left alone.
                  if (targetDatabaseSource == DatabaseSource.ScriptFolder && targetTable.ScriptSource.IsCovering(matchingTargetCheckConstraint.ScriptSourceForDefinition))
                  {  // but we're not changing the constraint as it is identical
                     targetCheckConstraintsChangesCreate.AddIfNotExists(sourceCheckConstraint);
                  }
               }
               else
               {
                  // Otherwise an identical constraint is rebuilt only for a script folder target
                  // whose inlining state would change, such as a constraint moving out of the
                  // table script.
                  if (targetDatabaseSource == DatabaseSource.ScriptFolder && ChangeOfInlining(targetTable, matchingTargetCheckConstraint, options))
                  {
                     targetCheckConstraintsChangesCreate.AddIfNotExists(sourceCheckConstraint);
                     targetCheckConstraintsChangesDrop.AddIfNotExists(matchingTargetCheckConstraint);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Second pass: any target constraint with no match among the source constraints is queued
      /// for drop.
      /// </summary>
      private void CalculateDrops(IDatabaseObjects<CheckConstraint> sourceCheckConstraints, Table targetTable, Options options)
      {
         foreach (var targetCheckConstraint in targetTable.CheckConstraints)
         {
            var matchingSourceCheckConstraint = sourceCheckConstraints.GetMatchForSystemNameableObject(targetCheckConstraint, options);
            if (matchingSourceCheckConstraint == null)
               m_CheckConstraintsChanges.CheckConstraintsToDrop.AddIfNotExists(targetCheckConstraint);
         }
      }
      
      /// <summary>
      /// Queues every constraint in the set for drop without any comparison. AddAll is the matching
      /// create-side method.
      /// </summary>
      public void DropAll(CheckConstraints checkConstraints)
      {
         foreach (var curConstraint in checkConstraints)
            m_CheckConstraintsChanges.CheckConstraintsToDrop.AddIfNotExists(curConstraint);
      }

      internal void QueueObjectForCreate(CheckConstraint checkConstraint)
      {
         m_CheckConstraintsChanges.CheckConstraintsToCreate.AddIfNotExists(checkConstraint);
      }

      public void AddAll(CheckConstraints checkConstraints)
      {
         foreach (var curConstraint in checkConstraints)
            m_CheckConstraintsChanges.CheckConstraintsToCreate.AddIfNotExists(curConstraint);
      }

      /// <summary>
      /// Matches by name: each constraint whose Fields list contains the column's name is queued
      /// for drop. Constraints with an empty Fields list are never matched here.
      /// DropAndRecreateTableConstraints handles those by parsing their text.
      /// </summary>
      public void DropCheckConstraintIfReferencingDroppedColumn(CheckConstraints constraints, IField field)
      {
         foreach (var constraint in constraints)
         {
            if (constraint.Fields.ContainsField(field.Name))
               m_CheckConstraintsChanges.CheckConstraintsToDrop.AddIfNotExists(constraint);
         }
      }

      /// <summary>
      /// Create-side counterpart of DropCheckConstraintIfReferencingDroppedColumn, using the same
      /// name match on Fields.
      /// </summary>
      public void CreateCheckConstraintForField(CheckConstraints constraints, IField field)
      {
         foreach (var constraint in constraints)
         {
            if (constraint.Fields.ContainsField(field.Name))
               m_CheckConstraintsChanges.CheckConstraintsToCreate.AddIfNotExists(constraint);
         }
      }

      /// <summary>
      /// Only constraints with an empty Fields list are considered here. Their column references
      /// come from parsing the constraint text, not from Fields.
      /// </summary>
      public void DropAndRecreateTableConstraints(CheckConstraints sourceCheckConstraints, CheckConstraints targetCheckConstraints, Fields fieldsToAdd, Fields fieldsToDrop, Fields fieldsToModify, bool fullRebuild)
      {
         var checkConstraintsToCreate = m_CheckConstraintsChanges.CheckConstraintsToCreate;
         var checkConstraintsToDrop = m_CheckConstraintsChanges.CheckConstraintsToDrop;

         // Rebuilt the table - we don't know whether all columns are added and so 
         // we drop and recreate all table-level constraints
         if (fullRebuild)
         {
            foreach (var targetCheckConstraint in targetCheckConstraints)
            {
               // On a full rebuild, every such target constraint is dropped and every such source
               // constraint is created, whichever columns changed.
               if (targetCheckConstraint.Fields.Count == 0)
                  checkConstraintsToDrop.AddIfNotExists(targetCheckConstraint);
            }

            foreach (var sourceCheckConstraint in sourceCheckConstraints)
            {
               if (sourceCheckConstraint.Fields.Count == 0)
                  checkConstraintsToCreate.AddIfNotExists(sourceCheckConstraint);
            }
         }
         else
         {
            // Check constraints need to be recreated if any of columns which have been added, dropped 
            // or modified - are referenced in the current table constraint.
            foreach (var targetCheckConstraint in targetCheckConstraints)
            {
               if (targetCheckConstraint.Fields.Count == 0)
               {
                  var checkConstraintText = targetCheckConstraint.Text;
                  // Constraints with null or empty text have nothing to parse and are skipped.
                  if (!String.IsNullOrEmpty(checkConstraintText))
                  {
                     // Each entry in the returned stack is a token list, and only its first token
                     // is compared with column names. For example, text that references Qty, with
                     // Qty in fieldsToModify, queues the constraint for drop.
                     var stack = DependenciesHelper.GetDependenciesFromComputedColumnExpression(checkConstraintText);
                     if (stack.Count > 0)
                     {
                        foreach (var depTokens in stack)
                        {
                           // The drop side checks only dropped and modified columns. The null
                           // checks let a caller pass no list for either one.
                           if (fieldsToDrop != null && fieldsToDrop.ContainsField(depTokens[0]))
                              checkConstraintsToDrop.AddIfNotExists(targetCheckConstraint);
                           else if (fieldsToModify != null && fieldsToModify.ContainsField(depTokens[0]))
                              checkConstraintsToDrop.AddIfNotExists(targetCheckConstraint);
                        }
                     }
                  }
               }
            }

            // ensure columns added back to any of table constraints contain new definitions of these constraints
            foreach (var sourceCheckConstraint in sourceCheckConstraints)
            {
               // Mirrors the drop pass for source constraints: a reference to an added or modified
               // column queues the constraint for create.
               if (sourceCheckConstraint.Fields.Count == 0)
               {
                  var checkConstraintText = sourceCheckConstraint.Text;
                  if (!String.IsNullOrEmpty(checkConstraintText))
                  {
                     var stack = DependenciesHelper.GetDependenciesFromComputedColumnExpression(checkConstraintText);
                     if (stack.Count > 0)
                     {
                        foreach (var depTokens in stack)
                        {
                           if (fieldsToAdd != null && fieldsToAdd.ContainsField(depTokens[0]))
                              checkConstraintsToCreate.AddIfNotExists(sourceCheckConstraint);
                           else if (fieldsToModify != null && fieldsToModify.ContainsField(depTokens[0]))
                              checkConstraintsToCreate.AddIfNotExists(sourceCheckConstraint);
                        }
                     }
                  }
               }
            }
         }
      }
   }
}
