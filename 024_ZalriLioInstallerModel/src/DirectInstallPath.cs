/*
 * An install path given whole. It equals only another DirectInstallPath whose Path matches
 * ignoring case, so a CombinedInstallPath with the same text is never equal.
 */
using System;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model
{
	public class DirectInstallPath : IInstallPath, IEquatable<IInstallPath>
	{
		public DirectInstallPath(string path)
		{
			Path = path;
		}
		
		public string Path { get; }

		public bool Equals(IInstallPath other)
		{
			if(!(other is DirectInstallPath))
				return false;
			
			return String.Equals(Path, other.Path, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
