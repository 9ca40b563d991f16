/*
 * Produces a migration SQL script as a string from a set of comparison differences for a bound
 * database. A compare work object from the factory is built from the differences with options
 * derived from the database's working base root path and live case sensitivity. Its implicitly
 * selected differences are then set, and it writes its SQL to a temporary file whose text is read
 * back.
 */
using System.IO;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class CompareMigrationScriptGenerator : IMigrationScriptGenerator
    {
        private readonly ICompareWorkFactory m_CompareWorkFactory;
        private readonly ICompareOptionsFactory m_CompareOptionsFactory;
        private readonly ITemporaryFileManager m_TemporaryFileManager;

        public CompareMigrationScriptGenerator(ICompareWorkFactory compareWorkFactory, ICompareOptionsFactory compareOptionsFactory, ITemporaryFileManager temporaryFileManager)
        {
            m_CompareWorkFactory = compareWorkFactory;
            m_CompareOptionsFactory = compareOptionsFactory;
            m_TemporaryFileManager = temporaryFileManager;
        }

        public string CreateScriptFromDifferences(ICompareDifferences differences, IBoundDatabase database)
        {
            string scriptFileContents;

            ICompareOptions dalbeBexOptions;
            using (var work = m_CompareWorkFactory.GetWork())
            {
                dalbeBexOptions = m_CompareOptionsFactory.CreateMigrationsScriptOptions(database.LinkedDatabaseDetails.WorkingBaseId.RootPath, database.IsLiveDatabaseCaseSensitive);
                work.BuildFromDifferencesForScriptGeneration(differences, dalbeBexOptions);
                work.SetImplicitlySelectedDifferences(differences);
                // The file is read inside the using block, so the text is taken before the work
                // object is disposed.
                scriptFileContents = File.ReadAllText(work.WriteSqlToFile(string.Empty, m_TemporaryFileManager));
            }

            return scriptFileContents;
        }
    }
}
