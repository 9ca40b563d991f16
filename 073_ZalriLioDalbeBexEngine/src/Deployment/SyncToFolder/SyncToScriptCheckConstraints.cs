/*
 * Turns planned check-constraint changes into text edits of the target scripts, queuing every edit
 * through the shared SyncToScriptRewriter and reading plans from WorkFields. Drops blank a
 * constraint's script region and its NOCHECK region. Creates write ALTER TABLE ... ADD statements
 * at an empty range at the owning table script's UpperPosition. RewriteInlineAsAlters re-emits
 * constraints written inside a table definition as separate ALTERs. Creates are split by the
 * NoCheck flag into two entry points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
	internal class SyncToScriptCheckConstraints : ISyncToScriptTableFeatures
	{
		private readonly Canceler m_Canceler;
        private readonly SyncToScriptRewriter m_SyncToScriptRewriter;
		private readonly WorkFields m_WorkFields;

		public SyncToScriptCheckConstraints(WorkFields workFields, SyncToScriptRewriter syncToScriptRewriter, Canceler canceler)
		{
			m_WorkFields = workFields;
			m_SyncToScriptRewriter = syncToScriptRewriter;
			m_Canceler = canceler;
		}

		/// <summary>
		/// Does nothing when every InlineTableObjects option is on. It picks constraints whose
		/// definition lies inside the table script and that are not planned drops, then maps each
		/// by name to the source table's constraint. The progress upper limit is raised by their
		/// count before the build increments the tracker for each one.
		/// </summary>
		public void RewriteInlineAsAlters(Options options, Table sourceTable, Table tableToModify, ProgressTracker progressTracker, IFeatureChecker targetFeatures)
		{
			if (options.AreAllEnabled(Options.InlineTableObjects))
				return;

			var checkConstraintsToAlter = tableToModify.CheckConstraints
				.Where(cc => cc.ScriptSourceForDefinition.IsCoveredBy(tableToModify.ScriptSource))
				.Where(cc => !m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToDrop.Contains(cc))
                .Select(cc => sourceTable.CheckConstraints[cc.Name]).ToList();

        	progressTracker.UpperLimit += checkConstraintsToAlter.Count();
			BuildConstraintsForCollection(checkConstraintsToAlter, options, progressTracker, tableToModify.Database, tableToModify.Database.DbInfo);
		}

		/// <summary>
		/// Returns early when checks are ignored or no drops are planned. It adds a message for
		/// each drop but never advances the progress tracker.
		/// </summary>
		public void BuildDrops(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
		{
			if (options.AreAnyEnabled(Options.IgnoreChecks) || m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToDrop.Count == 0)
				return;

			const string messageLog = "Drop check constraint [{0}] from table {1}";

			foreach (var cc in m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToDrop)
			{
				m_WorkFields.WorkResult.Messages.Add(new Message("CheckConstraintsDrop", null, cc.Table, WarningSeverity.Information, messageLog, cc.Name, cc.Table.FullyQualifiedName));

				// The definition is blanked on its own only when the table's script region does
				// not cover it. A separate NOCHECK statement is blanked whenever one exists.
				if (!cc.Table.ScriptSource.IsCovering(cc.ScriptSourceForDefinition)) 
					m_SyncToScriptRewriter.AddObjectRewrite(cc.ScriptSourceForDefinition, String.Empty, options, dbInfo, targetDatabase);

				if (cc.ScriptSourceNocheck != null) 
					m_SyncToScriptRewriter.AddObjectRewrite(cc.ScriptSourceNocheck, String.Empty, options, dbInfo, targetDatabase);

				m_Canceler.ThrowIfCancelled();
			}
		}

		public void BuildCreatesWithNoCheck(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
		{ 
			BuildConstraintsForCollection(m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Where(cc => cc.NoCheck), options, progressTracker, targetDatabase, dbInfo);
		}

		public void BuildCreates(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
		{
			BuildConstraintsForCollection(m_WorkFields.PlannedChanges.CheckConstraints.CheckConstraintsToCreate.Where(cc => !cc.NoCheck), options, progressTracker, targetDatabase, dbInfo);
		}

		/// <summary>
		/// Every constraint gets a message, but text, a progress increment and a cancellation check
		/// happen only when its table has a planned target and both the table name and the SQL are
		/// non-empty.
		/// </summary>
		private void BuildConstraintsForCollection(IEnumerable<CheckConstraint> checkConstraintsToCreate, Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
		{
			if (options.AreAnyEnabled(Options.IgnoreChecks))
				return;

			const string messageLog = "Add constraint [{0}] to {1}";
			foreach (var cc in checkConstraintsToCreate)
			{
				var tableName = cc.Table.FullyQualifiedName;
                var ccSql = cc.GetSQL(options, true);

				m_WorkFields.WorkResult.Messages.Add(
                    new Message("ConstraintsAdd", null, cc.Table, WarningSeverity.Information, messageLog, cc.Name, tableName));

				if (!options.AreAllEnabled(Options.InlineTableObjects) && !String.IsNullOrEmpty(tableName)
					&& !String.IsNullOrEmpty(ccSql) && m_WorkFields.PlannedChanges.Tables.TableTargets.ContainsKey(cc.Table))
				{
					var sb = new StringBuilder();
					// Leading GO line so the added statement becomes its own batch.
					sb.Append("\r\nGO\r\n");

					// WITH NOCHECK is used only for a NoCheck constraint when neither ignore
					// option is set; otherwise a plain ADD is written.
					if (cc.NoCheck && !options.AreAnyEnabled(Options.IgnoreWithNocheck, Options.IgnoreNocheckAndWithNocheck))
					{
						sb.Append("ALTER TABLE ");
						sb.Append(tableName);
						sb.Append(" WITH NOCHECK ADD ");
					}
					else
					{
						sb.Append("ALTER TABLE ");
						sb.Append(tableName);
						sb.Append(" ADD ");
					}

					sb.Append(ccSql);

					var tableScriptSource = m_WorkFields.PlannedChanges.Tables.TableTargets[cc.Table].ScriptSource;
					// Start and end are both UpperPosition, giving an empty range at that spot in
					// the table's file.
					var scriptSource = new ScriptSource(tableScriptSource.FileInfo, tableScriptSource.UpperPosition, tableScriptSource.UpperPosition);
					m_SyncToScriptRewriter.AddObjectRewrite(scriptSource, sb.ToString(), options, dbInfo, targetDatabase);

					/* Disabled Check Constraints need to be added and then disabled */
					if (cc.Disabled && !options.AreAnyEnabled(Options.IgnoreNocheckAndWithNocheck))
					{
						// Clears the builder and queues a second edit at the same range. For a
						// NoCheck, disabled constraint on table T, the texts are "\r\nGO\r\nALTER
						// TABLE T WITH NOCHECK ADD <sql>" and then "\r\nALTER TABLE T NOCHECK
						// CONSTRAINT <qualified name>".
						sb.Length = 0;
						sb.Append("\r\n");
						sb.Append("ALTER TABLE ");
						sb.Append(tableName);
						sb.Append(" NOCHECK CONSTRAINT ");
						sb.Append(cc.QualifiedName);

						m_SyncToScriptRewriter.AddObjectRewrite(scriptSource, sb.ToString(), options, dbInfo, targetDatabase);
					}

					progressTracker.Increment();
					m_Canceler.ThrowIfCancelled();
				}
			}
		}
	}
}
