namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// The messages the command-line tools share. Written from their callers (no resource of them
    /// is in the tree): each format takes the arguments its callers pass.
    /// </summary>
    public static class Strings
    {
        /// <summary>{0} the file, {1} the system's message.</summary>
        public const string ERR_ACCESSDENIED = "Access to '{0}' was denied: {1}";

        /// <summary>{0} the script file.</summary>
        public const string ERR_SCRIPTFILEEXISTS = "The script file '{0}' already exists; use /force to overwrite it.";

        /// <summary>{0} the switches that give a second data source.</summary>
        public const string ERR_NOSECONDSOURCE = "Give a second data source (/{0}) or a project.";

        /// <summary>{0} the folder.</summary>
        public const string ERR_NOSCRIPTSFOLDER = "The scripts folder '{0}' does not exist.";

        public const string ERR_COMPARISONFAILED = "The comparison failed.";

        /// <summary>{0} the scripts folder, {1} the file, {2} the line, {3} the kind of message, {4} its text.</summary>
        public const string WARN_PARSERMESSAGE = "{0}: {1}({2}): {3}: {4}";

        public const string LOG_OK = "OK";

        public const string LOG_CANCELLED = "Cancelled";
    }
}
