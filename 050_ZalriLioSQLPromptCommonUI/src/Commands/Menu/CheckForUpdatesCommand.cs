/*
 * Offers a menu command that starts an update check when the user asks for one. It is enabled only
 * when the static VersionChecker.CheckForUpdatesAllowed() returns true, and running it hands off
 * to the injected VersionChecker instance.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal sealed class CheckForUpdatesCommand : DefaultCommandImpl
    {
        private readonly VersionChecker _versionChecker;

        public CheckForUpdatesCommand(string name, VersionChecker versionChecker) : base(name, "Check for &Updates...")
        {
            _versionChecker = versionChecker;
        }

        public override CommandStatus Status
        {
            get
            {
                // Only the Enabled bit is set or cleared here; every other flag from base.Status
                // is kept. The allowance check runs again on each status query.
                if (VersionChecker.CheckForUpdatesAllowed())
                {
                    return base.Status | CommandStatus.Enabled;
                }

                return base.Status & ~CommandStatus.Enabled;
            }
        }

        protected override void DoAction()
        {
            _versionChecker.CheckForUpdatesByUser();
        }
    }
}
