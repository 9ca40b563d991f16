/*
 * Works out which objects attached to a column must be dropped or unbound before the column
 * changes, and which must be put back after it is recreated. FieldDropRules.GetDependentObjects
 * gathers the column's DRI default, bound default, rule, referencing foreign keys and indexes, and
 * its full-text membership into a FieldDependents snapshot, which callers read through its Has...
 * flags. FieldRebuildRules wraps one field and answers the matching questions for the create side.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules
{
	internal static class FieldDropRules
	{
		public static FieldDependents GetDependentObjects(IField field, Table table, TablesChanges tablesChanges, IEnumerable<EqualityDifference> fieldDifferences = null)
		{
			// Each binding is null when the column has nothing of that kind, and that null is what
			// the Has... properties of FieldDependents test.
			FieldBinding driDefaultToDrop = !string.IsNullOrEmpty(field.DRIDefault) ? new FieldBinding(field, field.DRIDefault) : null;
			FieldBinding defaultToUnbind = field.Default != null ? new FieldBinding(field, field.Default.FullyQualifiedName) : null;
			FieldBinding ruleToUnbind = field.Rule != null ? new FieldBinding(field, field.Rule.FullyQualifiedName) : null;
	
			bool tableBeingDroppedOrRebuilt = tablesChanges.TablesToDrop.Contains(table) || tablesChanges.TablesToRebuild.Contains(table);
			bool tableDefinedInArchiveComponent = table.RemoteDataArchiveState != RemoteDataArchiveState.Disabled;

			// A null difference list gives false, but an empty non-null list gives true, because
			// All over no items is true, so indexes are then skipped as well.
			bool defaultValueIsOnlyDifference = (fieldDifferences != null) && fieldDifferences.All(x => x.Name == "Default value");

			// Indexes are skipped when only the default value changed, or when a table with remote
			// data archive enabled is being dropped or rebuilt.
			bool shouldFindIndexes = !defaultValueIsOnlyDifference && !(tableDefinedInArchiveComponent && tableBeingDroppedOrRebuilt);

			// Left null rather than empty when skipped; HasIndexesToDrop tests only for null, so a
			// list that is found but empty still reports true.
			IList<Index> indexesToDrop = null;
			if (shouldFindIndexes)
			{
				// Indexes come from field.Table, not from the table argument, and system-generated
				// graph indexes are filtered out.
				indexesToDrop = new List<Index>(field.Table.Indexes.GetIndexesReferencingField(field).Where(x => !x.IsSystemGeneratedGraphIndex));
			}

			ForeignKeys foreignKeysToDrop = field.Table.Database.ForeignKeys.GetForeignKeysReferencingField(field);
			bool shouldDropAsFullTextColumn = field.IsIncludedInFullTextIndex;

			return new FieldDependents(driDefaultToDrop, defaultToUnbind, ruleToUnbind, foreignKeysToDrop, indexesToDrop, shouldDropAsFullTextColumn);
		}
	}

	internal class FieldDependents
	{
		public FieldDependents(FieldBinding driDefaultToDrop, FieldBinding defaultToUnbind, FieldBinding ruleToUnbind, ForeignKeys foreignKeysToDrop, IEnumerable<Index> indexesToDrop, bool shouldDropAsFullTextColumn)
		{
			DriDefaultToDrop = driDefaultToDrop;
			DefaultToUnbind = defaultToUnbind;
			RuleToUnbind = ruleToUnbind;
			ForeignKeysToDrop = foreignKeysToDrop;
			IndexesToDrop = indexesToDrop;
			ShouldDropAsFullTextColumn = shouldDropAsFullTextColumn;
		}

		public bool HasDriDefaultToDrop
		{
			get { return DriDefaultToDrop != null; }
		}

		public FieldBinding DriDefaultToDrop { get; }

		public bool HasDefaultToUnbind
		{
			get { return DefaultToUnbind != null; }
		}

		public FieldBinding DefaultToUnbind { get; }

		public bool HasRuleToUnbind
		{
			get { return RuleToUnbind != null; }
		}

		public FieldBinding RuleToUnbind { get; }

		public ForeignKeys ForeignKeysToDrop { get; }

		public bool HasIndexesToDrop
		{
			get { return IndexesToDrop != null; }
		}

		public IEnumerable<Index> IndexesToDrop { get; }

		public bool ShouldDropAsFullTextColumn { get; }
	}

	internal class FieldRebuildRules
	{
		private readonly IField m_Field;

		public FieldRebuildRules(IField field)
		{
			m_Field = field;
		}

		public bool ShouldRebuildFullTextColumnAfterCreate(bool viewTableRebuilt, Options options)
		{
			// When inlined table objects are on and the table or view is rebuilt, the full-text
			// column is created along with it and needs no separate step.
			var alsoCreatingTable = options.AreAllEnabled(Options.InlineTableObjects) && viewTableRebuilt;
			if (m_Field.IsIncludedInFullTextIndex && !alsoCreatingTable)
				return true;

			return false;
		}

		public FieldBinding GetDriDefaultToRebuildAfterCreate()
		{
			if (!string.IsNullOrEmpty(m_Field.DRIDefault))
			{
				// Unlike the drop side, the binding built here also carries the default's text.
				return new FieldBinding(m_Field, m_Field.DRIDefault, m_Field.DefaultText);
			}
			return null;
		}

		public ForeignKeys GetForeignKeysToRebuild(ForeignKeys foreignKeys)
		{
			// Returns null when no foreign key collection is given.
			return foreignKeys?.GetForeignKeysReferencingField(m_Field);
		}
	}
}
