using ZalriLio.SqlPrompt.Core.IO.FileSystem;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    /// <summary>
    /// Records the current version as the latest run, so later starts can tell whether an upgrade
    /// happened.
    /// </summary>
    public sealed class LatestVersionStore
    {
        private readonly IVersionProvider _latestVersion;
        private readonly IVersionProvider _currentVersion;
        private readonly IFile _file;
        private readonly LatestVersionFilePath _path;

        public LatestVersionStore(IVersionProvider latestVersion, IVersionProvider currentVersion, IFile file, LatestVersionFilePath path)
        {
            _latestVersion = latestVersion;
            _currentVersion = currentVersion;
            _file = file;
            _path = path;
        }

        public void UpdateIfRequired()
        {
            var latestVersion = _latestVersion.GetVersion();
            var currentVersion = _currentVersion.GetVersion();

            // Version comparison with operator < covers all four parts, so a build-only change
            // still rewrites the file.
            if (latestVersion < currentVersion)
            {
                _file.WriteAllText(_path, currentVersion.ToString());
            }
        }
    }
}
