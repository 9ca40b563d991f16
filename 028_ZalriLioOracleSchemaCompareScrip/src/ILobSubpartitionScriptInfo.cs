using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Interface to contain lob subpartition storage info
    /// </summary>
    internal interface ILobSubpartitionScriptInfo
    {
        /// <summary>
        /// Gets the version of the target database.
        /// </summary>
        Common.DatabaseVersion TargetVersion { get; }

        /// <summary>
        /// The lob type of to check if securefile
        /// </summary>
        LobType LobType { get; }

        /// <summary>
        /// The column name of the lob
        /// </summary>
        string ColumnName { get; }

        /// <summary>
        /// Whether the lob is securefile
        /// </summary>
        bool Securefile { get; }

        /// <summary>
        /// The tablespace for the lob
        /// </summary>
        string Tablespace { get; }
    }
}
