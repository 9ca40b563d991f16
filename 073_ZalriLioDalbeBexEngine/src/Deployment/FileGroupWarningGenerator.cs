/*
 * Finds the filegroups other than PRIMARY that the planned deployment uses and turns them into
 * warnings. GetFilegroupWarnings asks one helper for filegroups used by queues, partition schemes,
 * new indexes and new full-text catalogs, and another for those used by created or rebuilt tables.
 * It yields a High-severity message for each non-empty result. Both helpers gather names into a
 * de-duplicated set and join them with commas, returning null when none are found.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
	internal class FileGroupWarningGenerator
	{
		/// <summary>
		/// This is an iterator, so nothing runs until the caller enumerates it; when the
		/// ignore-filegroups option is fully on, it yields nothing.
		/// </summary>
		public IEnumerable<Message> GetFilegroupWarnings(Options options, PlannedChanges plannedChanges, IFeatureChecker targetFeatures)
		{
			if (!options.AreAllEnabled(Options.IgnoreFileGroups))
			{
				var filegroupsUsed = GetNonPrimaryFileGroupsFromSqlServer2005Objects(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition),
					plannedChanges.Queues.QueuesToCreate,
					plannedChanges.Queues.QueuesToAlter,
					plannedChanges.PartitionSchemes.PartitionSchemesToCreate,
					plannedChanges.PartitionSchemes.PartitionSchemesToRebuild,
					plannedChanges.Indexes.IndexesToCreate,
					plannedChanges.Fulltext.CatalogsToCreate);

				if (!string.IsNullOrEmpty(filegroupsUsed))
				{
					yield return new Message("FilegroupsForObjects", null, null, WarningSeverity.High, "Objects need to be created using one or more non-standard filegroups. These filegroups may need to be created manually: {0}", filegroupsUsed);
				}

				var tableFilegroupsUsed = GetNonPrimaryFileGroupsFromTables(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition),
					plannedChanges.Tables.TablesToCreate,
					plannedChanges.Tables.TablesToRebuild);

				if (tableFilegroupsUsed != null)
				{
					// If tables name filegroups but the target lacks filegroup support, one
					// Critical message replaces the table warning and enumeration stops. A
					// FilegroupsForObjects message may already have been yielded.
					if (!targetFeatures.SupportsFilegroups)
					{
						yield return new Message("TargetUnsupportedFileGroupClause", null, null, WarningSeverity.Critical, "Filegroups are not supported in the target database version.");
						yield break;
					}
					
					yield return new Message("FilegroupsForTables", null, null, WarningSeverity.High, "Tables need to be created using one or more non-standard filegroups. These filegroups may need to be created manually: {0}", tableFilegroupsUsed);
				}
			}
		}

		private string GetNonPrimaryFileGroupsFromTables(bool caseSensitive, Tables tablesToCreate, Tables tablesToRebuild)
		{
			// The comparer picked from the case-sensitivity flag only decides duplicates; the
			// PRIMARY test upper-cases the name, so "primary" is skipped either way.
			var fileGroupNames = new HashSet<string>(Utils.GetStringComparer(caseSensitive));
			foreach (Table table in tablesToCreate.Union(tablesToRebuild))
			{
				if (table.FileGroup != null && table.FileGroup.ToUpper() != "PRIMARY")
				{
					fileGroupNames.Add(table.FileGroup);
				}
				if (table.TextFileGroup != null && table.TextFileGroup.ToUpper() != "PRIMARY")
				{
					fileGroupNames.Add(table.TextFileGroup);
				}
			}

			if (!fileGroupNames.Any())
			{
				return null;
			}
			// Each name gets a trailing ", " that is cut at the end: for {FG1, FG2} the builder
			// holds "FG1, FG2, " and returns "FG1, FG2". The order follows HashSet enumeration,
			// which is not guaranteed.
			var filegroupsUsed = new StringBuilder();
			foreach (var fileGroupName in fileGroupNames)
			{
				filegroupsUsed.Append(fileGroupName);
				filegroupsUsed.Append(", ");
			}
			if (filegroupsUsed.Length > 1)
			{
				filegroupsUsed.Length -= 2;
			}
			return filegroupsUsed.ToString();
		}

		private string GetNonPrimaryFileGroupsFromSqlServer2005Objects(bool caseSensitive,
			Queues queuesToCreate, Queues queuesToAlter,
			PartitionSchemes partitionSchemesToCreate,
			PartitionSchemes partitionSchemesToRebuild,
			Indexes indexesToCreate,
			FullTextCatalogs catalogsToCreate)
		{
			var fileGroupNames = new HashSet<string>(Utils.GetStringComparer(caseSensitive));
			foreach (var queue in queuesToCreate.Union(queuesToAlter))
			{
				if (queue.FileGroup != null && queue.FileGroup.ToUpper() != "PRIMARY")
				{
					fileGroupNames.Add(queue.FileGroup);
				}
			}
			foreach (var part in partitionSchemesToCreate.Union(partitionSchemesToRebuild))
			{
				if (part.FileGroups != null)
				{
					foreach (var group in part.FileGroups)
					{
						// Empty entries in a scheme's filegroup list are skipped along with
						// PRIMARY.
						if (!string.IsNullOrEmpty(group) && group.ToUpper() != "PRIMARY")
						{
							fileGroupNames.Add(group);
						}
					}
				}
			}

			foreach (Index index in indexesToCreate)
			{
				if (index.FileGroupOrPartitionScheme != null && index.FileGroupOrPartitionScheme.ToUpper() != "PRIMARY")
				{
					// For a partitioned index, the name is a partition scheme, so that scheme's
					// filegroups are reported instead. The scheme is looked up by its bracketed
					// name in the index's database, and an unknown scheme adds nothing.
					if (index.IsPartitioned)
					{
						var partitionScheme = index.Database.PartitionSchemes[Utils.EncloseInSquareBrackets(index.FileGroupOrPartitionScheme)];
						if (partitionScheme != null)
						{
							foreach (string fileGroup in partitionScheme.FileGroups)
							{
								if (!string.IsNullOrEmpty(fileGroup) && fileGroup.ToUpper() != "PRIMARY")
								{
									fileGroupNames.Add(fileGroup);
								}
							}
						}
					}
					else
					{
						fileGroupNames.Add(index.FileGroupOrPartitionScheme);
					}
				}
			}
			foreach (FullTextCatalog catalog in catalogsToCreate)
			{
				if (catalog.FileGroup != null && catalog.FileGroup.ToUpper() != "PRIMARY")
				{
					fileGroupNames.Add(catalog.FileGroup);
				}
			}

			if (!fileGroupNames.Any())
			{
				return null;
			}
			var filegroupsUsed = new StringBuilder();
			foreach (var fileGroupName in fileGroupNames)
			{
				filegroupsUsed.Append(fileGroupName);
				filegroupsUsed.Append(", ");
			}
			if (filegroupsUsed.Length > 1)
			{
				filegroupsUsed.Length -= 2;
			}
			return filegroupsUsed.ToString();
		}
	}
}
