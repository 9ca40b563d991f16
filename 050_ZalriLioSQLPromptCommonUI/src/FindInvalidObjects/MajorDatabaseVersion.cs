using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    /// <summary>
    /// The server versions the invalid-objects script pane compares a database's version with.
    /// Written from its one caller, SqlTextEditorWrapper: the server gives error line numbers from
    /// SQL Server 2005 on; every ServerVersion after Sql2000 is a later release.
    /// </summary>
    internal static class MajorDatabaseVersion
    {
        public const ServerVersion SQLServer2005 = ServerVersion.Sql2005;
    }
}
