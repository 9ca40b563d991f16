/*
 * Keeps two AssemblyFileIndex sets of names, primary and secondary, and answers which primary
 * files for a name are matched by some secondary file under a caller-supplied filter. The
 * constructor clears the primary set. ReplaceSecondaryNames rebuilds the secondary set wholesale.
 */
using System.Collections.Generic;
using ReflectorCustomDialog.FeatureReporting;

namespace AssemblyCaching
{
	internal class NameIndex : IAssemblyTracker
	{
		private readonly AssemblyFileIndex primaryNames = new AssemblyFileIndex();
		private readonly AssemblyFileIndex secondaryNames = new AssemblyFileIndex();

		public NameIndex() => ClearPrimaryNames();

		/// <summary>
		/// Returns null when either set has no files for the name, or when any of them already
		/// passes the filter against value. Otherwise it returns each primary file that some
		/// secondary file matches via filter(secondary, primary), or null if none do.
		/// </summary>
		public IList<string> ResolveCandidates(string name, string value, StringPairFilter<string, string, bool> filter)
		{
			IList<string> primary = primaryNames.GetFilesFor(name);
			if (primary == null)
			{
				return null;
			}
			foreach (string item in primary)
			{
				if (filter(item, value))
				{
					return null;
				}
			}
			IList<string> secondary = secondaryNames.GetFilesFor(name);
			if (secondary == null)
			{
				return null;
			}
			foreach (string item in secondary)
			{
				if (filter(item, value))
				{
					return null;
				}
			}
			var result = new List<string>();
			foreach (string candidate in primary)
			{
				foreach (string other in secondary)
				{
					if (filter(other, candidate))
					{
						result.Add(candidate);
						break;
					}
				}
			}
			if (result.Count == 0)
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reports feature usage before removing the entry.
		/// </summary>
		[Annotations.FeatureUsage]
		public void RemovePrimaryName(string name)
		{
			ReflectorUsageReporter.FeatureUsed(239);
			primaryNames.RemoveEntry(name);
		}

		public void ReplaceSecondaryNames(IEnumerable<string> names)
		{
			secondaryNames.Clear();
			foreach (string item in names)
			{
				secondaryNames.AddFile(item);
			}
		}

		public bool HasPrimaryNames() => !primaryNames.IsEmpty();

		public void ClearPrimaryNames() => primaryNames.Clear();

		public void AddPrimaryName(string name) => primaryNames.AddFile(name);
	}
}
