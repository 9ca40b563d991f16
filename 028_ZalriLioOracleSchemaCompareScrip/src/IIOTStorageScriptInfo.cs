namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Interface to hold info on the storage characteristics of an IOT table
    /// </summary>
    public interface IIOTStorageScriptInfo
    {
        /// <summary>
        /// Gets the version of the target database.
        /// </summary>
        Common.DatabaseVersion TargetVersion { get; }

        /// <summary>
        /// An index storage clause, that may be overriden by the derived IOT
        /// </summary>
        object IndexStorage { get; }

        /// <summary>
        /// A mapping table ot not
        /// </summary>
        bool? MappingTable { get; }

        /// <summary>
        /// The pctthreshold value
        /// </summary>
        byte? PctThreshold { get; }

        /// <summary>
        /// The storage clause for the overflow portion
        /// </summary>
        ISegmentStorageScriptInfo OverflowStorage { get; }

        /// <summary>
        /// The column name for the overflow entries
        /// </summary>
        string OverflowColumn { get; }
    }
}
