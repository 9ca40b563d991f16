/*
 * Turns a from version, a to version and a set of migration scripts into an ordered plan of steps.
 * It first checks that every script lies inside the requested range and runs in the same
 * direction. It then groups scripts whose version ranges overlap and picks a set of
 * non-overlapping scripts from each group. Finally it sorts the picks along the direction of
 * travel and fills each gap before, between and after them with a step that carries no script.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	public class VersionedSynchronizationPlanItem
	{
		private readonly VersionInfo m_FromVersion;
		private readonly VersionInfo m_ToVersion;
		private readonly MigrationScript m_Script;

		public VersionedSynchronizationPlanItem(VersionInfo fromVersion, VersionInfo toVersion, MigrationScript script)
		{
			m_FromVersion = fromVersion;
			m_ToVersion = toVersion;
			m_Script = script;
		}

		public VersionInfo FromVersion
		{
			get { return m_FromVersion; }
		}

		public VersionInfo ToVersion
		{
			get { return m_ToVersion; }
		}

		public MigrationScript Script
		{
			get { return m_Script; }
		}
	}

	public static class VersionedSynchronizationPlanner
	{
		internal static VersionedSynchronizationPlan GetPlan(string fromVersion, string toVersion, IEnumerable<MigrationScript> migrationScripts, bool toLiveDb = false)
		{
			return GetPlan(VersionInfo.FromVersionString(fromVersion, null), VersionInfo.FromVersionString(toVersion, null), migrationScripts, toLiveDb);
		}

		public static VersionedSynchronizationPlan GetPlan(VersionInfo fromVersion, VersionInfo toVersion, IEnumerable<MigrationScript> migScripts, bool toLiveDb = false)
		{
			//Analyse validity and sanitise the input
            Aver.ArgumentNotNull(toVersion, "toVersion");
			Aver.ArgumentNotNull(migScripts, "migScripts");

			var migrationScripts = new List<MigrationScript>(migScripts);

			var list = new List<VersionedSynchronizationPlanItem>();
			// The folder location given to every version the planner builds for gap steps; null
			// when the from version has no location.
			ScriptsFolderLocation commonFolder = fromVersion != null ? fromVersion.ScriptFolderLocation : null;

			if (fromVersion == null) //Migrating a live database
			{
				// With no from version the plan is a single scriptless step to toVersion, and the
				// scripts are never examined.
				list.Add(new VersionedSynchronizationPlanItem(null, toVersion, null));
				return new VersionedSynchronizationPlan(null, toVersion, list.AsReadOnly());
			}

			//Assert everything is as expected.
			long fromVersionNumber = long.Parse(fromVersion.Version);
			long toVersionNumber = long.Parse(toVersion.Version);
			foreach (MigrationScript migrationScript in migrationScripts)
			{
				Aver.NotNull(migrationScript, "Each migrationScript must have a script");

				// A script that lacks a folder location at either end is refused only when the
				// from version has one.
				if (migrationScript.FromVersion.ScriptFolderLocation == null || migrationScript.ToVersion.ScriptFolderLocation == null)
				{
					if (commonFolder != null)
					{
						throw new ArgumentOutOfRangeException();
					}
				}

				long thisFromVersionNumber = long.Parse(migrationScript.FromVersion.Version);
				long thisToVersionNumber = long.Parse(migrationScript.ToVersion.Version);

				// For an upgrade from 10 to 20, a script from 12 to 15 passes, but one from 8 to
				// 12 or from 18 to 22 throws; downgrades mirror this.
				if (fromVersionNumber < toVersionNumber)
				{
					if (thisFromVersionNumber < fromVersionNumber || thisToVersionNumber > toVersionNumber) //all the migrationScripts should be between these two version, since the user may want to skip middle versions
						throw new ArgumentOutOfRangeException();
				}
				if (fromVersionNumber > toVersionNumber)
				{
					if (thisFromVersionNumber > fromVersionNumber || thisToVersionNumber < toVersionNumber)
						throw new ArgumentOutOfRangeException();
				}
				//Each MigrationScript should move in the same direction as the overall fromVersion-toVersion.
				if ((thisFromVersionNumber < thisToVersionNumber) != (fromVersionNumber < toVersionNumber))
				{
					throw new ArgumentException();
				}
			}


			//Start mapping the scripts to nodes that resemble the version tree

			//First we should map which scripts overlap
			var overlappingScripts = new Dictionary<MigrationScript, HashSet<MigrationScript>>();
			// Two scripts overlap when one's from version is below the other's to version and its
			// to version is above the other's from version. For example, 3 to 5 and 4 to 6
			// overlap, while 3 to 5 and 5 to 7 only touch. Every script gets a key, even with an
			// empty set.
			foreach (var script in migrationScripts)
			{
				long scriptFromVersionAsLong = long.Parse(script.FromVersion.Version);
				long scriptToVersionAsLong = long.Parse(script.ToVersion.Version);
				overlappingScripts.Add(script, new HashSet<MigrationScript>());
				foreach (var otherScript in migrationScripts.Where(script2 =>
				{
					var script2FromversionAsLong = long.Parse(script2.FromVersion.Version);
					var script2ToVersionAsLong = long.Parse(script2.ToVersion.Version);
					return (script != script2) &&
						   //script (from to) overlaps script2
						   (script2FromversionAsLong < scriptToVersionAsLong && script2ToVersionAsLong > scriptFromVersionAsLong ||
							//script2 (from to) overlaps script
							script2ToVersionAsLong > scriptFromVersionAsLong && script2FromversionAsLong < scriptToVersionAsLong);
				}))
				{
					overlappingScripts[script].Add(otherScript);
				}
			}


			//Now we should make map the connected scripts
			var scriptGroups = new List<HashSet<MigrationScript>>();
			var remainingUnsortedScripts = new List<MigrationScript>(migrationScripts);
			// Each pass takes the first ungrouped script, collects everything reachable through
			// overlaps, and removes that group from the remaining scripts, so a script that
			// overlaps nothing forms a group of one.
			while (remainingUnsortedScripts.Count > 0)
			{
				var group = new HashSet<MigrationScript>();
				group.AddScriptAndConnectedScripts(remainingUnsortedScripts[0], overlappingScripts);
				scriptGroups.Add(group);
				foreach (var scriptInGroup in group)
				{
					remainingUnsortedScripts.Remove(scriptInGroup);
				}
			};

			//Use an appropriate script in each group until we reach the end of that group
			bool upgrade = toVersionNumber >= fromVersionNumber;
			var scriptsToDo = new List<MigrationScript>();
			foreach (var scriptGroup in scriptGroups)
			{
				List<MigrationScript> orderedChoices = new List<MigrationScript>(scriptGroup);
				orderedChoices.Sort(new MigrationScriptSelectionComparer(overlappingScripts, upgrade));
				// Takes the top script under MigrationScriptSelectionComparer and discards every
				// script that overlaps it, repeating until none remain. Since overlap is
				// symmetric, the picks from one group never overlap each other.
				while (orderedChoices.Any())
				{
					var chosenScript = orderedChoices.First();
					scriptsToDo.Add(chosenScript);
					orderedChoices.Remove(chosenScript);
					foreach (var scriptToRemove in overlappingScripts[chosenScript])
					{
						orderedChoices.Remove(scriptToRemove);
					}
				};
			}

			//Order the nodes according to the appropriate direction
			scriptsToDo.Sort(new MigrationScriptFromComparer(upgrade));

			//Generate a plan
			long resultingVersion = fromVersionNumber;
			// Trace for an upgrade from 1 to 10 with scripts 3 to 5 and 7 to 8: first a scriptless
			// step to 3 with no from version (because it is first), then 3 to 5 with its script, a
			// scriptless step from 5 to 7, and 7 to 8 with its script, leaving resultingVersion at
			// 8.
			foreach (var migrationScript in scriptsToDo)
			{
				long thisFromVersionLong = long.Parse(migrationScript.FromVersion.Version);
				if ((upgrade && thisFromVersionLong > resultingVersion) ||
					(!upgrade && thisFromVersionLong < resultingVersion))
				{
					list.Add(new VersionedSynchronizationPlanItem(
								list.Count > 0 ? VersionInfo.FromVersionString(resultingVersion.ToString(), commonFolder) : null,
								migrationScript.FromVersion,
								null));
					resultingVersion = thisFromVersionLong;
				}
				list.Add(new VersionedSynchronizationPlanItem(
						 VersionInfo.FromVersionString(resultingVersion.ToString(), commonFolder),
						 migrationScript.ToVersion,
						 migrationScript));
				resultingVersion = long.Parse(migrationScript.ToVersion.Version);
			}

			// Add an entry to move to the application version (if we don't do so already)
			if ((upgrade && toVersionNumber > resultingVersion) ||
				(!upgrade && toVersionNumber < resultingVersion))
				list.Add(new VersionedSynchronizationPlanItem(
							list.Count > 0
								? VersionInfo.FromVersionString(resultingVersion.ToString(), commonFolder)
								: null, toVersion, null));

			// Ensures the plan opens with a scriptless step, inserting one from nothing to
			// fromVersion when the list is empty or starts with a script. In the trace above, the
			// trailing step from 8 to 10 was just added and the first step is already scriptless,
			// so the plan stays at five steps.
			if (list.Count == 0 || list[0].Script != null)
			{
				list.Insert(0, new VersionedSynchronizationPlanItem(null, fromVersion, null));
			}

			// For toLiveDb, a plan that ends on a script gains a closing step from toVersion to no
			// version.
			if (toLiveDb && list[list.Count - 1].Script != null)
			{
				list.Add(new VersionedSynchronizationPlanItem(toVersion, null, null));
			}

			return new VersionedSynchronizationPlan(fromVersion, toVersion, list.AsReadOnly());
		}

		/// <summary>
		/// A recursive flood fill over the overlap map; the membership check stops revisits, and
		/// the recursion depth can grow with the group size.
		/// </summary>
		private static void AddScriptAndConnectedScripts(this HashSet<MigrationScript> group, MigrationScript script, Dictionary<MigrationScript, HashSet<MigrationScript>> overlappingScripts)
		{
			if (group.Contains(script)) //don't do all this if this one is already done
				return;
			group.Add(script);
			foreach (var otherScript in overlappingScripts[script])
			{
				AddScriptAndConnectedScripts(group, otherScript, overlappingScripts);
			}
		}
	}
}
