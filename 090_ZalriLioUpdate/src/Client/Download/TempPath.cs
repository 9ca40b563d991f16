/*
 * Finds and prepares the folder downloads are saved to: the user-level RGTEMP variable when it is
 * set, otherwise ZalriLio under the system temp path, with a CFU subfolder in either case. Before
 * returning, the folder is created if needed and checked for write rights granted to the current
 * user or to one of their groups. If the chosen folder fails, the default one is tried once, and a
 * second failure propagates to the caller.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ZalriLio.Update.Client.Download
{
    internal static class TempPath
    {
        internal static string GetTempPath()
        {
            var tempPath = Environment.GetEnvironmentVariable("RGTEMP", EnvironmentVariableTarget.User);

            if (string.IsNullOrEmpty(tempPath))
                tempPath = Path.Combine(Path.GetTempPath(), "ZalriLio");

            // E.g. RGTEMP=D:\Cache gives D:\Cache\CFU.
            var zalriLioTempPath = Path.Combine(tempPath, "CFU");

            try
            {
                MakeDirectoryUsable(zalriLioTempPath);
            }
            catch (Exception)
            {
                // Any failure falls back to the default location; with no RGTEMP set, this retries
                // the same path once.
                tempPath = Path.Combine(Path.GetTempPath(), "ZalriLio");
                zalriLioTempPath = Path.Combine(tempPath, "CFU");
                MakeDirectoryUsable(zalriLioTempPath);
            }

            return zalriLioTempPath;
        }

        private static void MakeDirectoryUsable(string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            if (!VerifyPermissions(directory))
            {
                throw new UnauthorizedAccessException("Write / file create permission denied in temp directory " + directory);
            }
        }

        private static bool VerifyPermissions(string directory)
        {
            var allowed = false;
            var currentUser = WindowsIdentity.GetCurrent();
            AuthorizationRuleCollection rules;
            try
            {
                // Includes inherited rules and returns SIDs rather than account names, which the
                // cast below depends on.
                rules = Directory.GetAccessControl(directory).GetAccessRules(true, true, typeof(SecurityIdentifier));
            }
            catch (PlatformNotSupportedException)
            {
                // Windows access rules can't be read under Mono: the folder the client made
                // itself is taken as writable.
                return true;
            }
            foreach (FileSystemAccessRule fileSystemAccessRule in rules)
            {
                var identity = (SecurityIdentifier) fileSystemAccessRule.IdentityReference;
                // Rules that grant neither WriteData nor Write are skipped.
                if ((fileSystemAccessRule.FileSystemRights & FileSystemRights.WriteData) != FileSystemRights.WriteData &&
                    (fileSystemAccessRule.FileSystemRights & FileSystemRights.Write) != FileSystemRights.Write) 
                    continue;

                // A rule counts only when its SID is the user's own account SID, or a non-account
                // SID found among the user's groups.
                if ((!identity.IsAccountSid() || currentUser.User != identity) && (identity.IsAccountSid() || !currentUser.Groups.Contains(identity))) 
                    continue;

                // A matching Deny wins at once, whatever Allow rules come before or after it.
                if (fileSystemAccessRule.AccessControlType == AccessControlType.Deny)
                    return false;

                allowed = true;
            }

            // False when no matching Allow rule was found, which MakeDirectoryUsable turns into
            // UnauthorizedAccessException.
            return allowed;
        }
    }
}
