using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Represents the COMPRESS setting for an object.
    /// </summary>
    public interface ICompressionScriptInfo
    {
        /// <summary>
        /// Compression level of the object.
        /// </summary>
        CompressionLevel CompressionLevel { get; }
    }
}
