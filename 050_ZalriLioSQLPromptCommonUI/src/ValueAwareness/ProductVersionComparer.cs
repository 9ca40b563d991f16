/*
 * An upgrade means a higher major, or the same major with a higher minor; 10.2.5 to 10.2.9 is
 * none.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
	public sealed class ProductVersionComparer
	{
		public bool HasUpgraded(Version latestVersion, Version currentVersion) =>
				latestVersion.Major < currentVersion.Major ||
				(latestVersion.Major == currentVersion.Major &&
					latestVersion.Minor < currentVersion.Minor);
	}
}
