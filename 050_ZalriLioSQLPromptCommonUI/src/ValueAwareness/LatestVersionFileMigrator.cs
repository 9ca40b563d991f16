/*
 * Carries the latest-version file over from the previous major version's directory when the
 * current directory has none.
 */
using ZalriLio.SqlPrompt.Core.IO.ApplicationData;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
	internal sealed class LatestVersionFileMigrator
	{
		private readonly LatestVersionFilePath _currentVersion;

		public LatestVersionFileMigrator(LatestVersionFilePath currentVersion)
		{
			_currentVersion = currentVersion;
		}

		public void MigrateIfNeeded()
		{
			var previousVersion = _currentVersion.ForPreviousProductVersion();

			// An existing current file is never overwritten, and nothing happens when the old file
			// is absent.
			if (!System.IO.File.Exists(_currentVersion) && System.IO.File.Exists(previousVersion))
			{
				System.IO.File.Copy(previousVersion, _currentVersion);
			}
		}
	}
}
