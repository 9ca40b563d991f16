using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Gives a list of supported Sql Server versions. Versions in this list could, for example, be bundled with the tool for targetting.
    /// 
    /// Note that the more general SQL could target lots of other things such as Azure SQL, MySQL etc.
    /// </summary>
    public interface ISupportedSqlVersionList
    {
        /// <summary>
        /// Get a collection of SqlVersionViewModel for all supported sql versions. Each will have a displayname that we should show in a dropdown box. Alphabetically sorted.
        /// </summary>
        IEnumerable<SqlVersionViewModel> GetSupportedSqlVersions();

        /// <summary>
        /// Return the canonical version of SqlVersionViewModel for this project or null, if this sql version is not listed in the canonical versions list
        /// </summary>
        SqlVersionViewModel CanonicalizeSqlVersion(SqlVersion inputVersion);
    }
}
