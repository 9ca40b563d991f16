using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

#pragma warning disable 612,618

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
	/// <summary>
	/// Produces object and SQL pairs for check constraints. It writes nothing to a section builder.
	/// </summary>
	internal class CheckConstraintBuilder
	{
		private readonly WorkFields m_WorkFields;
		/// <summary>
		/// Constructs the namespace specific to Check constraints
		/// </summary>
		/// <param name="workFields">Work fields being generated</param>
		public CheckConstraintBuilder(WorkFields workFields)
		{
			m_WorkFields = workFields;
		}

		/// <summary>
		/// Obtains the collection of objects and SQL of check constraints to add to tables
		/// </summary>
		public IEnumerable<IObjectSqlPair> GetCheckConstraintsToCreate(Options options,
			IEnumerable<CheckConstraint> checkConstraintsToCreate)
		{
			// Nothing is added when any IgnoreChecks flag is set, or when every InlineTableObjects
			// flag is set. In the inline case the constraints are scripted with their tables.
			if (options.AreAnyEnabled(Options.IgnoreChecks)
				|| options.AreAllEnabled(Options.InlineTableObjects))
			{
				// Because this is an iterator, the options are read only when the caller starts
				// enumerating, not when the method is called.
				yield break;
			}

			foreach (CheckConstraint constraint in checkConstraintsToCreate)
			{
				var message = new Message("ConstraintsAdd", null, constraint.Table, WarningSeverity.Information,
				                        "Add constraint [{0}] to {1}", constraint.Name,
				                        constraint.Table.FullyQualifiedName);

				IObjectSqlPair pair = new DatabaseObjectSqlPair(constraint, constraint.Table,
				                                                constraint.GetSQL(options, true, null), message);

				yield return pair;
			}
		}

		/// <summary>
		/// Obtains the collection of objects and SQL of check constraints to drop from tables
		/// </summary>
		public IEnumerable<IObjectSqlPair> GetCheckConstraintsToDrop(Options options)
		{
			// Drops are skipped only when every IgnoreChecks flag is set, while creates are
			// skipped when any one is. So a partial ignore still drops constraints but does not
			// add them.
			if (options.AreAllEnabled(Options.IgnoreChecks))
			{
				yield break;
			}

			// The drop list is read from the planned changes when enumeration runs, so changes
			// made to it before then are seen.
			foreach (CheckConstraint constraint in m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToDrop)
			{
				var message = new Message("CheckConstraintsDrop", null, constraint.Table, WarningSeverity.Information,
				                        "Drop check constraint [{0}] from table {1}", constraint.Name,
				                        constraint.Table.FullyQualifiedName);
				// The text of the pair is the bare constraint name, not SQL; the consumer must
				// build the DROP statement from it.
				IObjectSqlPair pair = new DatabaseObjectSqlPair(constraint, constraint.Table, constraint.Name, message);
				yield return pair;
			}
		}
	}
}
