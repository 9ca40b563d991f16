/*
 * Adapts a linked database's details to the compare interface. Each property reads through to the
 * wrapped details object on every access, so nothing is cached and any change in the details shows
 * up at once.
 */
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    internal class CompareLinkedDatabase : ISOCCompareLinkedDatabase
    {
        /// <summary>
        /// Source of every value this class exposes; it is set once in the constructor.
        /// </summary>
        private readonly IMigrationsLinkedDatabaseDetails m_Details;

        public CompareLinkedDatabase(IMigrationsLinkedDatabaseDetails details)
        {
            m_Details = details;
        }

        public string ServerAndInstanceName => m_Details.DatabaseId.ServerAndInstanceName;

        public string DatabaseName => m_Details.DatabaseId.DatabaseName;

        /// <summary>
        /// Reports the same V1-location flag as MigrationsEnabled below.
        /// </summary>
        public bool MigrationsSupported => m_Details.MigrationSupport.HasV1Location;

        public bool MigrationsEnabled => m_Details.MigrationSupport.HasV1Location;

        public ISOCCompareLocation ScriptsLocation => m_Details.ScriptFolderProjectRoot;

        public ISOCCompareLocation MigrationsLocation => m_Details.MigrationsFolderProjectRoot;
    }
}
