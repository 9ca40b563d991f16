/*
 * Builds a FullTextCatalog model from a parsed CREATE FULLTEXT CATALOG statement. Options the
 * statement leaves out are filled from the script database's defaults.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	internal sealed class FullTextCatalogFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly ScriptDatabaseInformation m_ScriptDatabaseInformation;

		public FullTextCatalogFromFolderFactory(bool caseSensitive, Database database, ScriptDatabaseInformation scriptDatabaseInformation)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_ScriptDatabaseInformation = scriptDatabaseInformation;
		}

		public FullTextCatalog CreateFullTextCatalog(FulltextCatalog catalogStatement, ScriptSource scriptSource)
		{
			FullTextCatalog catalog = new FullTextCatalog(catalogStatement.NewObjectNode.Object, m_CaseSensitive);
			catalog.Database = m_Database;
			catalog.IsDefault = (catalogStatement.Options & FulltextCatalogOptions.AsDefault) != 0;
			if ((catalogStatement.Options & FulltextCatalogOptions.AccentSensitivityOn) != 0)
			{
				catalog.IsAccentSensitive = true;
			}
			else if ((catalogStatement.Options & FulltextCatalogOptions.AccentSensitivityOff) != 0)
			{
				catalog.IsAccentSensitive = false;
			}
			else
			{
				// With neither ACCENT_SENSITIVITY option, sensitivity follows the default
				// collation. For example, Latin1_General_CI_AS contains _AS past position 0, so
				// the catalog is accent-sensitive.
				catalog.IsAccentSensitive = m_ScriptDatabaseInformation.DefaultCollation.IndexOf("_AS") > 0;
			}
			// An empty or null owner falls back to DefaultUser.
			catalog.Owner = string.IsNullOrEmpty(catalogStatement.Owner) ? m_ScriptDatabaseInformation.DefaultUser : catalogStatement.Owner;
			// The filegroup is recorded only when the target version is older than SQL 2008.
			// Otherwise FileGroup keeps its default.
			if (m_ScriptDatabaseInformation.SQLServerDBVersion < ZalriLio.Shared.SQL.Server.SQLVersion.SQL2008)
			{
				catalog.FileGroup = string.IsNullOrEmpty(catalogStatement.Filegroup) ? m_ScriptDatabaseInformation.DefaultFilegroup : catalogStatement.Filegroup;
			}
			// A missing path becomes the empty string, never null.
			catalog.Path = string.IsNullOrEmpty(catalogStatement.Path) ? string.Empty : catalogStatement.Path;
			catalog.ScriptSource = scriptSource;
			return catalog;
		}
	}
}
