namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Database string constants
	/// </summary>
    [Attributes.DoNotDocument("This is a collection of resource strings")]
    static class DatabaseStrings
	{
		/// <summary>
		/// Saving to snapshot file
		/// </summary>
		public const string SavingToSnapshot = "Saving to snapshot file";
		/// <summary>
		/// Loading from snapshot file
		/// </summary>
		public const string LoadingFromSnapshot = "Loading from snapshot file";
		/// <summary>
		/// Comparing databases
		/// </summary>
		public const string ComparingDatabases = "Comparing databases";
		/// <summary>
		/// The file is not a valid SQL Compare snapshot
		/// </summary>
		public const string ErrorNotSnapshotFile = "The file is not a valid SQL Compare snapshot";
        /// <summary>
        /// The database snapshot was saved by a newer version of SQL Compare
        /// </summary>
        public const string ErrorNewerSnapshotVersion = "The database snapshot was saved by a newer version of SQL Compare";
		/// <summary>
		/// Saving to folder
		/// </summary>
		public const string SavingToFolder = "Saving to folder";
		/// <summary>
		/// Mapping database
		/// </summary>
		public const string MappingDatabase = "Mapping database";
        /// <example>
        /// The migration script "script file name" was created using an earlier version of SQL Compare,
        /// and is not compatible with this version.
        ///
        /// To perform this migration, re-create the script using the current version.
        /// </example>
        public const string OldVersionOfMigrationScriptDetected = "The migration script \"{0}\" was created using an earlier version of SQL Compare, " +
                "and is not compatible with this version.\r\n" +
                "\r\n" +
                "To perform this migration, re-create the script using the current version.";

        /// <summary>
        /// Both range messages are constants, so changing their text requires recompiling every
        /// assembly that uses them.
        /// </summary>
        public const string DatabaseFactory_PrivateKeyEncryption_OutOfRange = "PrivateKeyEncryprion should be NA, MK, PW or SK";

        /// <summary>
        /// The listed codes are shown to the user as the allowed values.
        /// </summary>
        public const string DatabaseFactory_KeyAlgorithm_OutOfRange = "KeyAlgorithm should be 1R, 2R or 3R";
    }
}
