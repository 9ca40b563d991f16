/*
 * Decides what deployment work a pair of views needs and records it in ViewsChanges, passing work
 * on to the calculators for indexes, triggers, full-text, permissions, extended properties,
 * authorization and schema bindings. CalculateWork chooses between drop, create, alter and
 * refresh. A missing source means drop, a missing target or a forced rebuild means create, and a
 * matched pair has its sub-objects compared before the view bodies. The generatingScriptActions
 * flag changes several paths: it turns off forced rebuilds and the drop-and-create option here,
 * and makes the drops of indexes and triggers explicit. Views whose content cannot be recovered
 * raise error messages instead of being altered.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.DependencyManagement.DependencySorting;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class ViewChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly ViewsChanges m_ViewsChanges;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
	    private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
	    private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
	    private readonly FulltextChangesCalculator m_FulltextChangesCalculator;
	    private readonly IndexChangesCalculator m_IndexChangesCalculator;
	    private readonly TriggerChangesCalculator m_TriggerChangesCalculator;
	    private readonly SchemaBindingsToUnbindCalculator m_SchemaBindingsToUnbindCalculator;
	    private readonly Func<IDatabaseObject, bool> m_SelectedAsDependency;
        private readonly Options m_Options;
        private readonly bool m_GeneratingScriptActions;

        public ViewChangesCalculator(Messages warnings, ViewsChanges viewsChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, FulltextChangesCalculator fulltextChangesCalculator, IndexChangesCalculator indexChangesCalculator, TriggerChangesCalculator triggersChangesCalculator, SchemaBindingsToUnbindCalculator schemaBindingsToUnbindCalculator, Func<IDatabaseObject, bool> selectedAsDependency, Options options, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_ViewsChanges = viewsChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
		    m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
		    m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
		    m_FulltextChangesCalculator = fulltextChangesCalculator;
		    m_IndexChangesCalculator = indexChangesCalculator;
		    m_TriggerChangesCalculator = triggersChangesCalculator;
		    m_SchemaBindingsToUnbindCalculator = schemaBindingsToUnbindCalculator;
		    m_SelectedAsDependency = selectedAsDependency;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
		}

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool mustRebuild = false)
        {
            View sourceView = sourceObject as View;
            View targetView = targetObject as View;

            // At least one side must exist; a null on one side means the view exists only on the
            // other.
            if (sourceView == null && targetView == null)
            {
                throw new ArgumentException("Calculate Work: both compared items are null.");
            }

			// With DropAndCreateInsteadOfAlter, outside script actions, any present source view is
			// dropped and created with no comparison, and with no target the source view itself is
			// passed to the drop.
			if (m_Options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter) && !m_GeneratingScriptActions && sourceView != null)
			{
				//if it's a view and we're reverting the behaviour for these types of objects.
				QueueObjectForCreate(sourceView);
				QueueObjectForDrop(targetView ?? sourceView);
				return;
			}

            if (m_GeneratingScriptActions)
            {
                // we need to force the create/alter/drop regardless of what the user wanted
                mustRebuild = false;
            }

            // A drop happens when the source is gone, or on a forced rebuild of an existing
            // target; a rebuild with a null target goes straight to the create.
            if (sourceView == null || (mustRebuild && targetView != null))
            {
                QueueObjectForDrop(targetView);

                if (sourceView == null)
                {
                    return;
                }
            }

            // The create covers both a new view and the second half of a forced rebuild.
            if (targetView == null || mustRebuild)
            {
                QueueObjectForCreate(sourceView);
            }
            else
            {
                // Records which target view this source view is paired with.
                m_ViewsChanges.ViewTargets[sourceView] = targetView;
                // Sub-objects are compared first and separately.
                CalculateSubObjectWork(sourceView, targetView);

                // Permissions, extended properties, authorization and full-text indexing are left
                // out of this equality test because CalculateSubObjectWork has already handled
                // them.
                bool objectUnequal = !sourceView.Equals(targetView, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization, Options.IgnoreFullTextIndexing));

                if (objectUnequal)
                {
                    // A view that cannot be decrypted on either side is not altered. It raises an
                    // error, plus a warning about its dependencies when IncludeDependencies is on.
                    if (sourceView.HasNonRecoverableContent || targetView.HasNonRecoverableContent)
                    {
                        m_Warnings.Add(new Message("NondecryptableView", "View cannot be decrypted", sourceView, WarningSeverity.Error, "The view {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceView.FullyQualifiedName));
                        if (m_Options.AreAnyEnabled(Options.IncludeDependencies))
                        {
                            m_Warnings.Add(new Message("NondecryptableViewDeps", "View cannot be decrypted", sourceView, WarningSeverity.Warning, "The view {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.", sourceView.FullyQualifiedName));
                        }
                    }
                    else
                    {

                        QueueObjectForAlter(sourceView, targetView);
                    }

					// Under script actions the full-text calculator also receives the pair,
					// whether or not the alter was queued.
					if (m_GeneratingScriptActions)
					{
						m_FulltextChangesCalculator.AlterIfNoDrop(sourceView, targetView);
					}
                }
                else
                {
                    // Equal views are only refreshed, and QueueObjectForRefresh may still add
                    // nothing.
                    QueueObjectForRefresh(sourceView);
                }
            }
        }

        private void QueueObjectForDrop(View targetView)
        {
            // Any full-text index and each full-text column of the view are queued for drop with
            // it, and its schema bindings are dropped.
            m_ViewsChanges.ViewsToDrop.Add(targetView);
            if (targetView.HasFullTextIndex)
            {
				m_FulltextChangesCalculator.AddDropForFullText(targetView);
            }
            foreach (IField field in targetView.Fields)
            {
                if (field.IsIncludedInFullTextIndex)
                {
					m_FulltextChangesCalculator.AddFullTextColumnToDrop(field);
                }
            }
			
            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetView);

            // Only script-action runs queue index and trigger drops here.
            if (m_GeneratingScriptActions)
            {
                m_IndexChangesCalculator.DropIndexes(targetView);
                foreach (Trigger targetTrigger in targetView.Triggers)
                {
                    m_TriggerChangesCalculator.QueueObjectForDrop(targetTrigger);
                }
            }
        }

		private void QueueObjectForCreate(View sourceView)
        {
            // The warning does not stop the create: the view is still queued, but none of its
            // sub-objects are.
            if (sourceView.HasNonRecoverableContent)
            {
                m_Warnings.Add(new Message("NondecryptableView", "View cannot be decrypted", sourceView, WarningSeverity.Error, "The view {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceView.FullyQualifiedName));
            }

            m_ViewsChanges.ViewsToCreate.Add(sourceView);

			// Full-text setup is queued for every created view, whether or not its content can be
			// recovered.
			m_FulltextChangesCalculator.QueueForNewTableOrView(sourceView);

            if (!sourceView.HasNonRecoverableContent)
            {
                foreach (Index index in sourceView.Indexes)
                {
                    m_IndexChangesCalculator.QueueObjectForCreate(index);
                }
                // Permissions are queued as an alter only when the view has any.
                if (sourceView.Permissions.Any())
                {
                    m_PermissionChangesCalculator.AddAlterPermission(sourceView.Permissions);
                }

                foreach (Trigger sourceTrigger in sourceView.Triggers)
                {
                    // A trigger that cannot be recovered raises its own error and is skipped; the
                    // other triggers are queued.
                    if (sourceTrigger.HasNonRecoverableContent)
                    {
                        m_Warnings.Add(new Message("NondecryptableTrigger", "Trigger can not be decrypted", sourceTrigger, WarningSeverity.Error, "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceTrigger.FullyQualifiedName));
                    }
                    else
                    {
                        m_TriggerChangesCalculator.QueueObjectForCreate(sourceTrigger);
                    }
                }

                foreach (Index index in sourceView.Indexes)
                {
                    m_IndexChangesCalculator.QueueObjectForCreate(index);
                }

                // The null target arguments mean there is nothing on the target to compare these
                // against.
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceView.ExtendedProperties, null, null);
				m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceView, null);
            }
        }

        private void QueueObjectForAlter(View sourceView, View targetView)
        {
            m_ViewsChanges.ViewsToAlter.Add(sourceView);
            // The schema bindings of the target view are queued for dropping alongside the alter.
            m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetView);


			// Full-text index and column creates are queued from the source on every alter, not
			// only when they differ.
			if (sourceView.HasFullTextIndex)
			{
				m_FulltextChangesCalculator.AddCreateForFullText(sourceView);
			}

			foreach (IField field in sourceView.Fields)
            {
                if (field.IsIncludedInFullTextIndex)
                {
					m_FulltextChangesCalculator.AddFullTextColumnToCreate(field);
                }
            }

            foreach (IField targetField in targetView.Fields)
            {
                IField sourceField = sourceView.Fields[targetField.FullyQualifiedName];
                // A target full-text column is dropped unless the source has the same field still
                // in full-text with the same language and type column. For example, a language
                // change drops the column here and the loop above re-creates it.
                if (targetField.IsIncludedInFullTextIndex && !(sourceField != null && sourceField.IsIncludedInFullTextIndex && targetField.FullTextLanguage == sourceField.FullTextLanguage && Utils.IdenticalStrings(targetField.FullTextTypeColumn, sourceField.FullTextTypeColumn, m_Options)))
                {
					m_FulltextChangesCalculator.AddFullTextColumnToDrop(targetField);
                }
            }

            // Outside script actions every source index is queued for create again, because
            // altering an indexed view in SQL Server removes its indexes.
            if (!m_GeneratingScriptActions)
            {
                foreach (Index index in sourceView.Indexes)
                {
                        m_IndexChangesCalculator.QueueObjectForCreate(index);
                }
            }
        }

        /// <summary>
        /// We only queue for refresh if the object was selected as a dependency 
        /// and is not schemaBound. All other refreshes are done by one of the #QueueObjectFor.* methods
        /// </summary>
        internal void QueueObjectForRefresh(View sourceView)
        {
            // A null view is ignored, and AddIfNotExists keeps a view listed only once.
            if (sourceView != null && !sourceView.SchemaBound && m_SelectedAsDependency(sourceView))
            {
                m_ViewsChanges.ViewsToRefresh.AddIfNotExists(sourceView);
            }
        }

        private void CalculateSubObjectWork(View sourceView, View targetView)
        {
            // For a matched pair, index, trigger, full-text, permission, extended property and
            // authorization changes are queued in this order.
            QueueSourceIndexChanges(sourceView, targetView);
            QueueTargetIndexDropsForScriptFolders(sourceView, targetView);
            
            QueueSourceTriggerChanges(sourceView, targetView);
            QueueTargetTriggerDrops(sourceView, targetView);
			m_FulltextChangesCalculator.CalculateWorkFulltexts(sourceView, targetView);
            // When permissions differ, the target set is passed to AddTarget and the source set is
            // queued as an alter.
            if (!sourceView.Permissions.Equals(targetView.Permissions, m_Options))
            {
                m_PermissionChangesCalculator.AddTarget(sourceView.Permissions, targetView.Permissions);
                m_PermissionChangesCalculator.AddAlterPermission(sourceView.Permissions);
            }

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceView.ExtendedProperties, targetView.ExtendedProperties, targetView);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceView, targetView);
        }

        private void QueueTargetTriggerDrops(View sourceView, View targetView)
        {
            foreach (Trigger targetTrigger in targetView.Triggers)
            {
                // Triggers are matched by fully qualified name, while indexes are matched by plain
                // name.
                Trigger sourceTrigger = sourceView.Triggers[targetTrigger.FullyQualifiedName];
                if (sourceTrigger == null)
                {
                    m_TriggerChangesCalculator.QueueObjectForDrop(targetTrigger);
                }
            }
        }

        private void QueueSourceTriggerChanges(View sourceView, View targetView)
        {
            foreach (Trigger sourceTrigger in sourceView.Triggers)
            {
                Trigger targetTrigger = targetView.Triggers[sourceTrigger.FullyQualifiedName];
                if (targetTrigger == null)
                {
                    m_TriggerChangesCalculator.QueueObjectForCreate(sourceTrigger);
                }
                else
                {
                    // Matched triggers are passed on for alter without being compared here.
                    m_TriggerChangesCalculator.QueueObjectForAlter(sourceTrigger, targetTrigger);
                }
            }
        }

        private void QueueTargetIndexDropsForScriptFolders(View sourceView, View targetView)
        {
            // Target-only index drops are skipped entirely when IgnoreIndexes is on, and outside
            // script actions nothing is dropped in any case.
            if (m_Options.AreAllEnabled(Options.IgnoreIndexes))
                return;
            foreach (Index targetIndex in targetView.Indexes)
            {
                Index sourceIndex = sourceView.Indexes[targetIndex.Name];
                if (sourceIndex == null && m_GeneratingScriptActions)
                {
                    m_IndexChangesCalculator.QueueObjectForDrop(targetIndex);
                }
            }
        }

        private void QueueSourceIndexChanges(View sourceView, View targetView)
        {
            if (sourceView.HasNonRecoverableContent)
            {
                return; // can't do anything, let's just not do all this and let the refresh happen
            }

            // Unlike the target-only drops, this loop does not check IgnoreIndexes.
            foreach (Index sourceIndex in sourceView.Indexes)
            {
                Index targetIndex = targetView.Indexes[sourceIndex.Name];
                if (targetIndex == null)
                {
                    m_IndexChangesCalculator.QueueObjectForCreate(sourceIndex);
                }
                else if (!sourceIndex.Equals(targetIndex, new ComparisonContext(m_Options)))
                {
                    m_IndexChangesCalculator.QueueObjectForCreate(sourceIndex);
                    // A differing statistics object is queued for create but its target copy is
                    // kept when IgnoreStatistics is on; other differing indexes are dropped only
                    // under script actions.
                    if (targetIndex.Statistics && m_Options.AreAnyEnabled(Options.IgnoreStatistics))
                        continue;

                    if (m_GeneratingScriptActions)
                    {
                        m_IndexChangesCalculator.QueueObjectForDrop(targetIndex);
                    }
                }
            }
        }
    }
}
