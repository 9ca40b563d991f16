/*
 * Holds static, replaceable delegates for scripts-folder checks, schema listing, version lookup
 * and upgrade, plus two flags. A delegate must be assigned somewhere before it is invoked, or the
 * call throws NullReferenceException.
 */
using System;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
    public class DatabaseScriptsFolder
    {
        public static Func<string, bool> IsExistingScriptsFolder;
        public static Func<string, string[]> GetSchemas;
        public static Func<string, DatabaseVersion> GetDatabaseVersion;
        public static Func<string, bool> RequiresUpgrade;
        public static Action<string> Upgrade;

        public static bool LeftSourceScriptFolder;
        public static bool RightSourceScriptFolder;
    }
}
