/*
 * Turns planned foreign-key changes into text edits of the target scripts through the shared
 * SyncToScriptRewriter. Creates and drops first pass through a ForeignKeyNoOpFilter, so a key
 * dropped and added again unchanged is left alone. The filter is built on first use from the
 * planned creates and drops in WorkFields with the constructor's options; those plans must be
 * complete by then, and all later calls see the same filter. A create is written only when the
 * tables and columns at both ends will exist.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
	internal class SyncToScriptForeignKeys : ISyncToScriptTableFeatures
	{
		private readonly Canceler m_Canceler;
        private readonly SyncToScriptRewriter m_SyncToScriptRewriter;
		private readonly WorkFields m_WorkFields;
        /// <summary>
        /// Created on the first access to Value, not in the constructor.
        /// </summary>
        private readonly Lazy<ForeignKeyNoOpFilter> m_NoOpFilter; 

		public SyncToScriptForeignKeys(WorkFields workFields, SyncToScriptRewriter syncToScriptRewriter, Canceler canceler, Options options)
		{
            m_SyncToScriptRewriter = syncToScriptRewriter;
			m_WorkFields = workFields;
			m_Canceler = canceler;
            m_NoOpFilter = new Lazy<ForeignKeyNoOpFilter>(() => new ForeignKeyNoOpFilter(m_WorkFields.PlannedChanges.ForeignKeys.ForeignKeysToCreate, m_WorkFields.PlannedChanges.ForeignKeys.ForeignKeysToDrop, options));
		}

		/// <summary>
		/// Maps each source table to its target. A foreign key gets text only if its defining table
		/// is a key in this map.
		/// </summary>
		private Dictionary<Table, Table> ScriptedTablesSourceToTarget
		{
			get
			{
				return m_WorkFields.PlannedChanges.Tables.TableTargets;
			}
		}

		/// <summary>
		/// Uses the filtered drops. It adds a message for each drop but neither advances progress
		/// nor checks for cancellation.
		/// </summary>
		public void BuildDrops(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
		{
            if (options.AreAnyEnabled(Options.IgnoreKeys) || m_NoOpFilter.Value.Drops.Count == 0)
				return;

			const string messageLog = "Drop foreign key [{0}] from table {1}";

            foreach (var fk in m_NoOpFilter.Value.Drops)
			{
				var dependentTable = fk.DefinedTable;
				var message = new Message("ForeignKeysDrop", null, dependentTable, WarningSeverity.Information, messageLog, fk.Name, dependentTable.FullyQualifiedName);

				m_WorkFields.WorkResult.Messages.Add(message);

				// The key's own region is blanked only when it lies outside the defining table's
				// script region. A separate NOCHECK region is blanked whenever one exists.
				if (!dependentTable.ScriptSource.IsCovering(fk.ScriptSource)) 
					m_SyncToScriptRewriter.AddObjectRewrite(fk.ScriptSource, String.Empty, options, dbInfo, targetDatabase);

				if (fk.ScriptSourceNocheck != null) 
					m_SyncToScriptRewriter.AddObjectRewrite(fk.ScriptSourceNocheck, String.Empty, options, dbInfo, targetDatabase);
			}
		}

		/// <summary>
		/// Candidates are keys written inside the table script that are not among the filtered
		/// drops. Each is swapped for the source table's key of the same name, and the progress
		/// upper limit is raised by their count before building.
		/// </summary>
		public void RewriteInlineAsAlters(Options options, Table sourceTable, Table tableToModify, ProgressTracker progressTracker, IFeatureChecker targetFeatures)
		{
			if (options.AreAllEnabled(Options.InlineTableObjects))
				return;

        	var foreignKeysToAlter = tableToModify.ForeignKeys
        		.Where(fk => fk.ScriptSource.IsCoveredBy(tableToModify.ScriptSource))
				.Where(fk => !m_NoOpFilter.Value.Drops.Contains(fk))
				.Select(fk => sourceTable.ForeignKeys[fk.Name]).ToList();

        	progressTracker.UpperLimit += foreignKeysToAlter.Count();
			BuildCreatesForCollection(foreignKeysToAlter, options, progressTracker, tableToModify.Database, tableToModify.Database.DbInfo, targetFeatures);
		}

		public void BuildCreatesWithNoCheck(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo, IFeatureChecker targetFeatures)
		{
			BuildCreatesForCollection(m_NoOpFilter.Value.Creates.Where(fk => fk.NoCheck), options, progressTracker, targetDatabase, dbInfo, targetFeatures);
		}

		public void BuildCreates(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo, IFeatureChecker targetFeatures)
		{
			BuildCreatesForCollection(m_NoOpFilter.Value.Creates.Where(fk => !fk.NoCheck), options, progressTracker, targetDatabase, dbInfo, targetFeatures);
		}

		private void BuildCreatesForCollection(IEnumerable<ForeignKey> foreignKeysToCreate, Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo, IFeatureChecker targetFeatures)
		{
			if (options.AreAnyEnabled(Options.IgnoreKeys))
				return;

			const string messageLog = "Add foreign key to {0}";
			foreach (var fk in foreignKeysToCreate)
			{
                // The cast throws InvalidCastException if targetDatabase does not implement
                // IDatabaseObjects.
                bool dependenciesExist = ForeignKeyDependenciesWillExist((IDatabaseObjects)targetDatabase, fk);

				Table targetTable;
				// A key with a missing dependency, or whose defining table has no target, is
				// skipped with no message, no text and no progress increment.
				if (
                    dependenciesExist && ScriptedTablesSourceToTarget.TryGetValue(fk.DefinedTable, out targetTable))
				{
                    var tableName = fk.DefinedTable.FullyQualifiedName;
                    var sql = fk.GetSQL(options, true);
					// Past the dependency check, an empty table name or empty SQL is treated as an
					// error, not as a key to skip.
					Aver.NotNullOrEmpty(tableName,"The object name is empty");
					Aver.NotNullOrEmpty(sql, "The table's SQL declaration is empty");

					m_WorkFields.WorkResult.Messages.Add(
                        new Message("ForeignKeysAdd", null, fk.DefinedTable, WarningSeverity.Information, messageLog, tableName));

					var sb = new StringBuilder();
					sb.Append("\r\nGO\r\n");

					// WITH NOCHECK is used only for a NoCheck key when neither ignore option is
					// set.
					if (fk.NoCheck && !options.AreAnyEnabled(Options.IgnoreWithNocheck, Options.IgnoreNocheckAndWithNocheck))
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

                    sb.Append(sql);

					var tableScriptSource = targetTable.ScriptSource;
					// An empty range at the target table script's UpperPosition, shared by both
					// edits below.
					var scriptSource = new ScriptSource(tableScriptSource.FileInfo, tableScriptSource.UpperPosition, tableScriptSource.UpperPosition);
					m_SyncToScriptRewriter.AddObjectRewrite(scriptSource, sb.ToString(), options, dbInfo, targetDatabase);

					/* Disabled Foreign Keys need to be added and then disabled */
					if (fk.Disabled && !options.AreAnyEnabled(Options.IgnoreNocheckAndWithNocheck))
					{
						sb.Length = 0;
						sb.Append("\r\n");
						sb.Append("ALTER TABLE ");
						sb.Append(tableName);
						sb.Append(" NOCHECK CONSTRAINT ");
						sb.Append(Utils.EncloseInSquareBrackets(fk.Name));

						m_SyncToScriptRewriter.AddObjectRewrite(scriptSource, sb.ToString(), options, dbInfo, targetDatabase);
					}

					progressTracker.Increment();
					m_Canceler.ThrowIfCancelled();
				}
			}
		}

		/// <summary>
		/// Both ends must hold. The defining table must be selected or dependent in the
		/// differences, or the target must already have it with all the key's columns; the same
		/// applies to the referenced table and its referenced columns. For example, a key from a
		/// selected table to a table that is neither selected nor present in the target returns
		/// false.
		/// </summary>
		private bool ForeignKeyDependenciesWillExist(IDatabaseObjects targetDatabase, ForeignKey fk)
		{
			var pass1 = m_WorkFields.Differences.IsSelectedOrIsDependent(fk.DefinedTable) || TargetDatabaseAlreadyIncludesDefinedField(targetDatabase, fk);
			var pass2 = fk.IsReferencedTableSelectedOrDependent(m_WorkFields.Differences) || TargetDatabaseAlreadyIncludesReferencedField(targetDatabase, fk);
			return pass1 && pass2;
		}

		/// <summary>
		/// Looks up the referenced table by its fully qualified name string, since only the name is
		/// known here.
		/// </summary>
		private static bool TargetDatabaseAlreadyIncludesReferencedField(IDatabaseObjects targetDatabase, ForeignKey v)
		{
			var key = v.ReferencedTableFullyQualifiedName;
			return targetDatabase.Tables.ContainsKey(key) && targetDatabase.Tables[key].Fields.HasAllFields(v.ReferencedFieldNames);
		}

		/// <summary>
		/// Checks membership by table, then indexes by the defining table's fully qualified name to
		/// compare the key's column names.
		/// </summary>
		private static bool TargetDatabaseAlreadyIncludesDefinedField(IDatabaseObjects targetDatabase, ForeignKey v)
		{
			return targetDatabase.Tables.Contains(v.DefinedTable) && targetDatabase.Tables[v.DefinedTable.FullyQualifiedName].Fields.HasAllFields(v.Fields.Select(f => f.Name));
		}
	}
}
