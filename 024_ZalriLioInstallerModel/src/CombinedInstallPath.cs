/*
 * An install path built from a root and a subdirectory. Equality compares the two parts ignoring
 * case, not the joined Path, and only against another CombinedInstallPath.
 */
using System;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model
{
	public class CombinedInstallPath : IInstallPath, IEquatable<IInstallPath>
	{
		public CombinedInstallPath(string root, string subdirectory)
		{
			Root = root;
			Subdirectory = subdirectory;
			try
			{
				// If Path.Combine throws, for example on a null part, Path becomes empty and
				// construction still succeeds.
				Path = System.IO.Path.Combine(Root, Subdirectory);
			}
			catch
			{
				Path = String.Empty;
			}
		}

		public string Root { get; }
		public string Subdirectory { get; }
		public string Path { get; }

		public bool Equals(IInstallPath other)
		{
			var combined = other as CombinedInstallPath;
			if (combined == null)
				return false;
			return
				String.Equals(Root, combined.Root, StringComparison.InvariantCultureIgnoreCase) &&
				String.Equals(Subdirectory, combined.Subdirectory, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
