namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public static class WellKnownTransactionIsolationLevels
    {
        /// <summary>
        /// The isolation levels are used in SQL Source Control and SQL Change Automation options, but the
        /// string values cannot be translated as they need to be stored in the config file in English.
        /// </summary>
        public const string ReadUncommitted = "Read uncommitted";
        /// <summary>
        /// Changing any of these strings stops existing config files from matching the stored
        /// values.
        /// </summary>
        public const string ReadCommitted = "Read committed";
        public const string RepeatableRead = "Repeatable read";
        public const string Snapshot = "Snapshot";
        public const string Serializable = "Serializable";
    }
}
