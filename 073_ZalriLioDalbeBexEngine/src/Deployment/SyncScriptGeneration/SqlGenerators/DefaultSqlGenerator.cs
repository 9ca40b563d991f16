/*
 * Writes the drop and create batches for the defaults listed in the planned changes into an
 * ISqlSectionBuilder. Each of the two methods returns at once when its list is empty; otherwise it
 * adds one print header. For every default it then adds error handling before and after the
 * default's SQL, records an information message in the work result, advances the progress tracker
 * and checks for cancellation. Drops become arbitrary SQL wrapped in an existence test, while
 * creates are left to each default's own GetSql.
 */
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

#pragma warning disable 612,618

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
	internal class DefaultSqlGenerator
	{
		private readonly WorkFields m_WorkFields;
		private readonly ProgressTracker m_ProgressTracker;
		private readonly Canceler m_Canceler;

		/// <summary>
		/// Constructs the namespace specific to Defaults
		/// </summary>
		/// <param name="workFields">Work fields being generated</param>
		/// <param name="progressTracker">The progress tracker</param>
		/// <param name="canceler">The canceler</param>
		public DefaultSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
		{
			m_WorkFields = workFields;
			m_ProgressTracker = progressTracker;
			m_Canceler = canceler;
		}

		/// <summary>
		/// Builds the drop statements for defaults and puts them into SQL builder
		/// </summary>
		public void BuildDefaultsDrop(ISqlSectionBuilder sqlBuilder, Options options)
		{
			// Returning before the print statement means an empty list adds no header to the
			// script.
			if (m_WorkFields.PlannedChanges.Defaults.DefaultsToDrop.Count == 0)
			{
				return;
			}

			sqlBuilder.AddPrintStatement(options, "Dropping defaults");

			foreach (Default t in m_WorkFields.PlannedChanges.Defaults.DefaultsToDrop)
			{
				sqlBuilder.AddErrorHandling(options);
				m_WorkFields.WorkResult.Messages.Add(new Message("DefaultsDrops", null, t, WarningSeverity.Information, "Drop default {0}", t.FullyQualifiedName));
				sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(t, "DROP DEFAULT " + t.FullyQualifiedName, options), BatchType.DataDefinition, t.ObjectType));
				sqlBuilder.AddErrorHandling(options);
				// Progress and cancellation are checked only after a default's batch is already in
				// the builder, so a cancel takes effect between defaults.
				m_ProgressTracker.Increment();
				m_Canceler.ThrowIfCancelled();
			}
		}

		/// <summary>
		/// Builds the create statements for defaults and puts them into SQL builder
		/// </summary>
		public void BuildDefaultsCreate(ISqlSectionBuilder sqlBuilder, Options options)
		{
			if (m_WorkFields.PlannedChanges.Defaults.DefaultsToCreate.Count == 0)
			{
				return;
			}

			sqlBuilder.AddPrintStatement(options, "Creating defaults");

			foreach (Default t in m_WorkFields.PlannedChanges.Defaults.DefaultsToCreate)
			{
				sqlBuilder.AddErrorHandling(options);
				m_WorkFields.WorkResult.Messages.Add(new Message("DefaultsCreate", null, t, WarningSeverity.Information, "Create default {0}", t.FullyQualifiedName));
				// Unlike the drop path, the default itself writes its create SQL into the builder.
				t.GetSql(sqlBuilder, options);
				sqlBuilder.AddErrorHandling(options);
				m_ProgressTracker.Increment();
				m_Canceler.ThrowIfCancelled();
			}
		}
	}
}
