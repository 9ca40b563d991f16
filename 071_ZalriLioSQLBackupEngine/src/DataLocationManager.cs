/*
 * Works out, once per process in the static constructor, where the settings file and the activity
 * cache live. The settings file sits under the roaming application data folder. The cache uses the
 * folder named in UserOptions if it can be created, otherwise the local application data folder.
 * The cache's data folder and lock file paths are built from that choice.
 * ScheduleMoveActivityCacheFolder only records a proposed folder in UserOptions and in one static
 * field, while the active paths stay fixed for the life of the type.
 */
using System;
using System.IO;

namespace ZalriLio.SQLBackup.Engine
{
    public static class DataLocationManager
    {
        private const string c_CompanyName = "ZalriLio";
        private const string c_AppFolderName = "SQL Backup";
        private const string c_SettingsFileName = "Servers.dat";
        private const string c_ActivityCacheDataFolderName = "Server Data";
        private const string c_ActivityCacheLockFileName = "lockfile.pid";

        private static readonly string s_RoamingDataFolderPath;
        private static readonly string s_LocalDataFolderPath;

        private static readonly string s_SettingsFilePath;
        private static readonly string s_ActivityCacheFolderPathDefault;
        private static readonly string s_ActivityCacheFolderPath;
        /// <summary>
        /// Not readonly, unlike its neighbours: it tracks the pending choice from
        /// ScheduleMoveActivityCacheFolder and starts equal to the active folder.
        /// </summary>
        private static string s_ProposedActivityCacheFolderPath;

        private static readonly string s_ActivityCacheDataFolderPath;
        private static readonly string s_ActivityCacheLockFilePath;

        static DataLocationManager()
        {
            // For example "ZalriLio\SQL Backup" under both the roaming and local application data
            // folders.
            var appSubFolderName = Path.Combine(c_CompanyName, c_AppFolderName);

            s_RoamingDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appSubFolderName);
            s_LocalDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appSubFolderName);

            s_SettingsFilePath = Path.Combine(s_RoamingDataFolderPath, c_SettingsFileName);
            s_ActivityCacheFolderPathDefault = s_LocalDataFolderPath;
            // Must come after the default is set, because GetActivityCacheFolderPath falls back to
            // s_ActivityCacheFolderPathDefault and would return null if it were still unset.
            s_ActivityCacheFolderPath = GetActivityCacheFolderPath();
            s_ProposedActivityCacheFolderPath = s_ActivityCacheFolderPath;

            s_ActivityCacheDataFolderPath = Path.Combine(s_ActivityCacheFolderPath, c_ActivityCacheDataFolderName);
            s_ActivityCacheLockFilePath = Path.Combine(s_ActivityCacheFolderPath, c_ActivityCacheLockFileName);
        }

        public static string SettingsFilePath { get { return s_SettingsFilePath; } }

        public static string ActivityCacheFolderPathDefault { get { return s_ActivityCacheFolderPathDefault; } }

        public static string ActivityCacheFolderPath { get { return s_ActivityCacheFolderPath; } }
        public static string ActivityCacheDataFolderPath { get { return s_ActivityCacheDataFolderPath; } }
        public static string ActivityCacheLockFilePath { get { return s_ActivityCacheLockFilePath; } }

        public static string ProposedActivityCacheFolderPath { get { return s_ProposedActivityCacheFolderPath; } }

        public static void ScheduleMoveActivityCacheFolder(string newActivityCacheFolderPath)
        {
            // Choosing the current folder cancels any move scheduled earlier in this session and
            // points the saved option back at the current folder.
            if (newActivityCacheFolderPath == ActivityCacheFolderPath)
            {
                // The saved option is only rewritten if a different move was pending, and it
                // stores null when the current folder is the default, so the option keeps meaning
                // "use the default".
                if (s_ProposedActivityCacheFolderPath != ActivityCacheFolderPath)
                    UserOptions.ActivityCacheFolderPath = ActivityCacheFolderPath == s_ActivityCacheFolderPathDefault ? null : ActivityCacheFolderPath;
                s_ProposedActivityCacheFolderPath = ActivityCacheFolderPath;
                return;
            }

            if (newActivityCacheFolderPath == s_ActivityCacheFolderPathDefault)
            {
                // Null rather than the path, so a later start falls back to whatever default is
                // computed then.
                UserOptions.ActivityCacheFolderPath = null;
                s_ProposedActivityCacheFolderPath = s_ActivityCacheFolderPathDefault;
                return;
            }

            UserOptions.ActivityCacheFolderPath = newActivityCacheFolderPath;
            s_ProposedActivityCacheFolderPath = newActivityCacheFolderPath;
        }

        private static string GetActivityCacheFolderPath()
        {
            var specifiedFolderPath = UserOptions.ActivityCacheFolderPath;
            if (specifiedFolderPath != null)
            {
                try
                {
                    // Succeeds if the folder already exists. Any failure, such as a bad path or no
                    // permission, drops the choice and the default is used instead.
                    Directory.CreateDirectory(specifiedFolderPath);
                }
                catch
                {
                    specifiedFolderPath = null;
                }
            }

            return specifiedFolderPath ?? s_ActivityCacheFolderPathDefault;
        }
    }
}
