
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Saved settings file names. Files already written use these names, so changing a value stops
    /// existing settings from being found.
    /// </summary>
    public static class OracleConstants
    {
        /// <summary>
        /// The file name used to serialize information about a database to the file system.
        /// </summary>
        public const string DatabaseInformationFileName = "DatabaseInformation.xml";

        /// <summary>
        /// The file name used to serialize information about a schema to the file system.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string SchemaInformationFileName = "SchemaInformation.xml";

        /// <summary>
        /// The file name used to serialize the <see cref="IOptions"/> object for this database to the file system.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string ComparisonOptionsFileName = "ComparisonOptions.xml";

        /// <summary>
        /// The file name used to serialize the <see cref="ComparisonFilter"/> object for this database to the file system.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string FilterConfigFileName = "Filter.scpf";

        /// <summary>
        /// The file name used to serialize the <see cref="IgnoreRule"/> object for this database to the file system.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string IgnoreRulesConfigFileName = "IgnoreRules.scpf";

        /// <summary>
        /// The file name used to serialize information about the connection strings of Source and Targer databases.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string ConnectionStoreFileName = "ConnectionStore.xml";

        /// <summary>
        /// The file name used to serialize Current Source and Target options tp file system.
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string OptionsStoreFileName = "OptionsStore.xml";

        /// <summary>
        /// The file name where static data scripts are stored
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string StaticDataStoreFileName = "StaticDataStore.xml";

        /// <summary>
        /// The file name where static data settings are stored
        /// </summary>
        /// <remarks>
        /// DO NOT CHANGE OR LOCALISE THIS VALUE
        /// </remarks>
        public const string StaticDataSettingsFileName = "StaticDataSettings.xml";
    }
}
