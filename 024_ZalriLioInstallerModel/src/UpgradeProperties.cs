/*
 * Maps the two flags to an upgrade type: major with sideBySide gives Major_SideBySide, major alone
 * gives MajorInPlace, and non-major gives Minor whatever sideBySide is.
 */
using System;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model
{
	public class UpgradeProperties : IUpgrade
	{
		public UpgradeProperties(bool major, Version installedVersion, bool sideBySide = false)
		{
			Type = major ? 
				sideBySide ? UpgradeType.Major_SideBySide : UpgradeType.MajorInPlace 
				: UpgradeType.Minor;
			InstalledVersion = installedVersion;
		}
		public Version InstalledVersion { get; }
		public UpgradeType Type { get; }
	}
}
