/*
 * Works out what a deployment must do to bring one target view in line with one source view, and
 * records the results in shared change collections instead of returning them. CalculateWork takes
 * one of three paths: drop when only the target exists, create when only the source exists or a
 * rebuild is required, and otherwise alter. The alter path compares triggers, full-text columns,
 * indexes, the view body, permissions, extended properties and authorization one at a time.
 * Indexes and triggers are matched by name, and any source index that needs adding is passed to
 * IndexWarningsCalculator. ForceDropCreate makes CalculateWork split a pair into separate create
 * and drop passes by calling itself recursively.
 */
using System.Linq;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
	internal class ViewChangesCalculator
	{
		private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
		
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly IndexWarningsCalculator m_IndexWarningsCalculator;
		private readonly Messages m_Warnings;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly SchemaBindingsToUnbindCalculator m_SchemaBindingsToUnbindCalculator;
		private readonly ViewTableFulltextChangesCalculator m_ViewTableFulltextChangesCalculator;
		private readonly FulltextChanges m_FulltextChanges;
		private readonly IndexesChanges m_IndexesChanges;
		private readonly DmlTriggersChanges m_DMLTriggersChanges;
		private readonly ViewsChanges m_ViewsChanges;

		/// <summary>
		/// The constructor only stores the supplied instances. CalculateWork appends its results to
		/// their collections, so those results build up across calls and are visible to anything
		/// else that holds the same instances.
		/// </summary>
		public ViewChangesCalculator(Messages warnings, IndexWarningsCalculator indexWarningsCalculator, SchemaBindingsToUnbindCalculator schemaBindingsToUnbindCalculator, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, ViewTableFulltextChangesCalculator viewTableFulltextChangesCalculator, FulltextChanges fulltextChanges, IndexesChanges indexesChanges, DmlTriggersChanges dmlTriggersChanges, ViewsChanges viewsChanges)
		{
			m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_FulltextChanges = fulltextChanges;
			m_IndexWarningsCalculator = indexWarningsCalculator;
			m_IndexesChanges = indexesChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_SchemaBindingsToUnbindCalculator = schemaBindingsToUnbindCalculator;
			m_DMLTriggersChanges = dmlTriggersChanges;
			m_ViewTableFulltextChangesCalculator = viewTableFulltextChangesCalculator;
			m_ViewsChanges = viewsChanges;
			m_Warnings = warnings;
		}

		public void CalculateWork(View view, View targetView, IDatabase sourceDatabase, IDatabase targetDatabase, Options options, bool mustRebuild, IFeatureChecker targetFeatures, ComparisonContext context)
		{
			IFeatureChecker sourceFeatures = sourceDatabase.GetSupportedFeatures();
			
			if (view == null && targetView == null)
				throw new System.ArgumentException("Calculate Work: both compared items are null.");

			// Both recursive calls remove DropAndCreateInsteadOfAlter, so neither can come back
			// here. The first call has a null target and takes the create path. The second has a
			// null source and takes the drop path.
			if (ForceDropCreate(view, targetDatabase, options))
			{
				CalculateWork(view, null, sourceDatabase, targetDatabase,
					options.Except(Options.DropAndCreateInsteadOfAlter), false, targetFeatures, context);
				// The drop pass runs only when the view exists in the target.
				if (targetView != null)
					CalculateWork(null, targetView, sourceDatabase, targetDatabase,
						options.Except(Options.DropAndCreateInsteadOfAlter), false, targetFeatures, context);
				return;
			}
			// True only for an unreadable source view with no target counterpart. In that case the
			// index comparison below is skipped, and so are permissions, triggers and indexes on
			// the create path. A rebuild with an existing target leaves this false, so those steps
			// still run.
			bool viewAltersDoNotPreserveWhatEncrypted = view != null && view.HasNonRecoverableContent && targetView == null;

			// Collects target indexes that differ from, or are missing in, the source. The set
			// keeps a duplicate add from queuing the same index twice.
			var targetIndexesToDrop = new System.Collections.Generic.HashSet<Index>();
			if(view != null && !viewAltersDoNotPreserveWhatEncrypted) 
				foreach (Index index in view.Indexes)
				{
					if (targetView == null | mustRebuild)
						m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
					else
					{
						Index targetIndex;
						if ((targetIndex = targetView.Indexes[index.Name]) == null)
							m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
						else
						{
							if (!index.Equals(targetIndex, context))
							{
								m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
								// A differing target index is queued for drop unless it is a
								// statistics index and IgnoreStatistics is on. For example, a
								// statistics index that differs while IgnoreStatistics is enabled
								// has its source side added but the target side is kept.
								if (!(targetIndex.Statistics && options.AreAnyEnabled(Options.IgnoreStatistics)))
									targetIndexesToDrop.Add(targetIndex);
							}
						}
					}
				}

			var targetIsScriptFolder = (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder);

			// A script-folder target never rebuilds, so an existing view there always takes the
			// alter path.
			if (targetIsScriptFolder) mustRebuild = false;

			// This collects target indexes that have no source index of the same name. It only
			// does so when a source view exists and IgnoreIndexes is not fully enabled.
			if (targetView != null && !mustRebuild && !options.AreAllEnabled(Options.IgnoreIndexes))
			{
				foreach (Index index in targetView.Indexes)
				{
					if (view != null)
					{
						var sourceView = view.Indexes[index.Name];
						if (sourceView == null)
							targetIndexesToDrop.Add(index);
					}
				}
			}

			// These are the shared collections, not copies. Every Add below is cumulative across
			// all views processed.
			FlatFieldList fullTextColumnsToDrop = m_FulltextChanges.FullTextColumnsToDrop;
			ViewsAndTables fullTextViewsAndTablesToDrop = m_FulltextChanges.FullTextViewsAndTablesToDrop;
			Indexes indexesToDrop = m_IndexesChanges.IndexesToDrop;
			Triggers triggersToDrop = m_DMLTriggersChanges.TriggersToDrop;

			// The | operator binds tighter than &&, so this reads (view == null | mustRebuild) &&
			// targetView != null. A pure drop and the drop half of a rebuild both enter here.
			if (view == null | mustRebuild && targetView != null)
			{
				m_ViewsChanges.ViewsToDrop.Add(targetView);
				if (targetView.HasFullTextIndex)
					fullTextViewsAndTablesToDrop.Add(targetView);
				foreach (IField field in targetView.Fields)
				{
					if (field.IsIncludedInFullTextIndex)
						fullTextColumnsToDrop.Add(field);
				}
				m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetView, options);
				// A script-folder target lists the view's indexes and triggers for drop
				// explicitly. AddIfNotExists keeps other passes from adding them twice.
				if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder)
				{
					foreach (Index tgtIndexDrop in targetView.Indexes)
					{
						indexesToDrop.AddIfNotExists(tgtIndexDrop);
					}
					foreach (Trigger triggerToDrop in targetView.Triggers)
					{
						triggersToDrop.AddIfNotExists(triggerToDrop);
					}
				}
				// A pure drop ends here. With mustRebuild set, control falls through so that the
				// same view is created again below.
				if (!mustRebuild)
				{
					foreach (Index index in targetIndexesToDrop)
					{
						indexesToDrop.Add(index);
					}

					return;
				}
			}

			Triggers triggersToCreate = m_DMLTriggersChanges.TriggersToCreate;
			if (targetView == null | mustRebuild)
			{
				// An unreadable view is still queued for creation; the fatal message is what
				// reports that it cannot be synchronized.
				if (view.HasNonRecoverableContent)
				{
					m_Warnings.Add(new Message("NondecryptableView", view, WarningSeverity.Fatal, "The view {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
											   view.FullyQualifiedName));
				}
				m_ViewsChanges.ViewsToCreate.Add(view);
				// Full-text work for the new view is handed to the full-text calculator.
				m_ViewTableFulltextChangesCalculator.CalculateWorkFullTextVtscCreate(view, options);

				if (!viewAltersDoNotPreserveWhatEncrypted)
				{
					if (view.Permissions.Any())
						m_PermissionChangesCalculator.AddAlterPermission(view.Permissions);
					foreach (Trigger trigger in view.Triggers)
					{
						if (trigger.HasNonRecoverableContent)
						{
							m_Warnings.Add(new Message("NondecryptableTrigger", trigger, WarningSeverity.Fatal,
													   "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
													   trigger.FullyQualifiedName));
						}
						else if (!triggersToCreate.Contains(trigger))
							triggersToCreate.Add(trigger);
					}
					foreach (Index vIndex in view.Indexes)
					{
						m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(vIndex, targetDatabase, options);
					}
					// A null target side is passed because there is no existing object to compare
					// against.
					m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(view.ExtendedProperties, null, options, null, targetFeatures);
					m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(view, null, options);
				}
				// Each entry is cast to RelationalIndex by the typed foreach.
				foreach (RelationalIndex relIndex in targetIndexesToDrop)
				{
					indexesToDrop.Add(relIndex);
				}
				return;
			}

			// From here on both views exist and mustRebuild is false, because the rebuild case
			// returned above.
			foreach (Trigger trigger in view.Triggers)
			{
				// Triggers are matched by fully qualified name. A missing match means the trigger
				// is created, a differing match means it is altered, and target-only triggers are
				// dropped in the next loop.
				Trigger matchTrigger = targetView.Triggers[trigger.FullyQualifiedName];
				
				if (matchTrigger == null)
				{
					if (!triggersToCreate.Contains(trigger))
						triggersToCreate.Add(trigger);
				}
				else if (!trigger.Equals(matchTrigger, options))
				{
					if (trigger.HasNonRecoverableContent)
					{
						m_Warnings.Add(new Message("NondecryptableTrigger", trigger, WarningSeverity.Fatal,
												   "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
												   trigger.FullyQualifiedName));
					}
					else
					{
						m_DMLTriggersChanges.TriggerTargets[trigger] = matchTrigger;
						m_DMLTriggersChanges.TriggersToAlter.Add(trigger);
						// If the triggers differ normally but compare equal once trigger order is
						// ignored, only their firing order differs, and the trigger is flagged for
						// that.
						if (!options.AreAllEnabled(Options.IgnoreTriggerOrder) && trigger.Equals(matchTrigger, options.Plus(Options.IgnoreTriggerOrder)))
							m_DMLTriggersChanges.TriggerOrderDifferenceOnly.Add(trigger);
					}
				}
			}

			foreach (Trigger matchTrigger in targetView.Triggers)
			{
				Trigger trigger = view.Triggers[matchTrigger.FullyQualifiedName];

				if (trigger == null)
					triggersToDrop.Add(matchTrigger);
			}

			// This mapping is recorded only on this alter path, so views that are only created or
			// dropped get no entry in ViewTargets.
			m_ViewsChanges.ViewTargets[view] = targetView;

			m_ViewTableFulltextChangesCalculator.CalculateWorkFulltexts(view, targetView, sourceDatabase, targetDatabase, null, null, options);

			// Permissions, extended properties, authorization and full-text settings are left out
			// of the body comparison. They are handled on their own, just above and at the end of
			// the method.
			if (!view.Equals(targetView, options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization,
											  Options.IgnoreFullTextIndexing)) && !mustRebuild)
			{
				if (view.HasNonRecoverableContent || targetView.HasNonRecoverableContent)
				{
					m_Warnings.Add(new Message("NondecryptableView", view, WarningSeverity.Fatal,
											   "The view {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.",
											   view.FullyQualifiedName));
					// Without a readable definition, dependency tracing cannot be exact, so a
					// second, non-fatal warning is added when dependencies are included.
					if(options.AreAnyEnabled(Options.IncludeDependencies))
						m_Warnings.Add(new Message("NondecryptableViewDeps", view, WarningSeverity.Warning,
												   "The view {0} cannot be decrypted in one or more of the datasources. Its dependencies cannot be exactly identified. The script may fail.",
												   view.FullyQualifiedName));
				}
				else
				{
					m_ViewsChanges.ViewsToAlter.Add(view);

					// Schema bindings on the target view are dropped before the alter. Full-text
					// settings from the source are then queued for creation.
					m_SchemaBindingsToUnbindCalculator.DropSchemaBindings(targetView, options);
					if (view.HasFullTextIndex)
						m_FulltextChanges.FullTextViewsAndTablesToCreate.AddIfNotExists(view);
					foreach (IField field in view.Fields)
					{
						if (field.IsIncludedInFullTextIndex)
							m_FulltextChanges.FullTextColumnsToCreate.Add(field);
					}
					foreach (IField tgtField in targetView.Fields)
					{
						IField srcField = view.Fields[tgtField.FullyQualifiedName];

						if (tgtField.IsIncludedInFullTextIndex)
						{
							// A target full-text column is dropped in any of these cases: it has
							// no source field of the same name, the source field is not full-text
							// indexed, the languages differ, or the type columns differ under the
							// string-comparison options.
							if (srcField == null || !srcField.IsIncludedInFullTextIndex ||
								tgtField.FullTextLanguage != srcField.FullTextLanguage ||
								!Utils.IdenticalStrings(tgtField.FullTextTypeColumn, srcField.FullTextTypeColumn, options))
							{
								fullTextColumnsToDrop.Add(tgtField);
							}
						}
					}
					// For a script-folder target, source indexes are not passed to
					// TryAddOrWarnAboutIndex on this alter path.
					if (!targetIsScriptFolder)
					{
						foreach (Index index in view.Indexes)
						{
							m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
						}
					}
				}

				// This runs for any body difference, including the unreadable case.
				if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder)
				{
					foreach (Index index in targetIndexesToDrop)
						indexesToDrop.AddIfNotExists(index);
					foreach (IField field in fullTextColumnsToDrop)
					{
						// fullTextColumnsToDrop is shared, so only fields whose TableOrView ==
						// targetView are considered. If such a column came from an inline create
						// and the target view is not already queued for a full-text drop, the
						// source view is queued for a full-text alter instead.
						if (field.IsFullTextFromInlineCreate && field.TableOrView == targetView && !fullTextViewsAndTablesToDrop.Contains(targetView))
							m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(view);
					}
				}
			}

			// When permissions differ, the target permissions are registered before the alter is
			// queued.
			if (!view.Permissions.Equals(targetView.Permissions, options))
			{
				m_PermissionChangesCalculator.AddTarget(view.Permissions, targetView.Permissions);
				m_PermissionChangesCalculator.AddAlterPermission(view.Permissions);
			}
			// Extended properties are compared using the features of the target view's own
			// database.
			m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(view.ExtendedProperties, targetView.ExtendedProperties, options, targetView, targetView.Database.GetSupportedFeatures());
			m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(view, targetView, options);
		}

		/// <summary>
		/// Returns true only when DropAndCreateInsteadOfAlter is enabled, the target is not a
		/// script folder, and obj is non-null. For example, a script-folder target with the option
		/// on still takes the alter path.
		/// </summary>
		public static bool ForceDropCreate(object obj, IDatabase targetDatabase, Options options)
		{
			return (options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter)
					&& targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder
					&& obj != null);
		}
	}
}
