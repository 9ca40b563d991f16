namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Class containing extension methods to allow querying EngineEdition enumeration values.
    /// </summary>
    public static class EngineEditionExtensions
    {
        /// <summary>
        /// Returns whether or not SQL Backup PRO supports a give EngineEdition.
        /// </summary>
        /// <param name="edition">The EngineEdition to check.</param>
        /// <returns>True if SQl Backup PRO supports the EngineEdition, else false.</returns>
        public static bool IsSupportedBySqlBackup(this EngineEdition edition)
        {
            // Every edition other than these two, including any added to the enumeration later,
            // counts as supported.
            return edition != EngineEdition.AzureManagedInstance && edition != EngineEdition.SqlDataWarehouse;
        }

        /// <summary>
        /// Returns texrt describing why SQL Backup PRO doesn't support a give EngineEdition.
        /// </summary>
        /// <param name="edition">The EngineEdition to check.</param>
        /// <returns>A string explaining why the EngineEdition isn't supported by SQL Backup PRO (or null if it's supported).</returns>
        public static string NotSupportedMessage(this EngineEdition edition)
        {
            // Keep in step with IsSupportedBySqlBackup: null is returned for exactly the editions
            // that method accepts.
            if (edition == EngineEdition.AzureManagedInstance) return "Azure Managed Instances are not supported by SQL Backup Pro.";

            if (edition == EngineEdition.SqlDataWarehouse) return "SQL Data Warehouse is not supported by SQL Backup Pro.";

            return null;
        }
    }
}
