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
    }
}
