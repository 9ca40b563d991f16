using System.IO;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A database object that a scripts folder can hold as a binary file rather than as SQL text.
    /// </summary>
    public interface IBinaryObject
    {
        /// <summary>
        /// Writes the object to the file as binary. False when it cannot, and the object is then
        /// written as text.
        /// </summary>
        bool TryScriptObjectAsBinary(FileInfo file, Options options);

        /// <summary>
        /// The metadata a database project records for the binary file. False when it cannot be
        /// read, and the project then does not list the file.
        /// </summary>
        bool TryGetMetadata(out ReadFromFolder.DatabaseProject.IAssemblyMetadata metadata);
    }
}
