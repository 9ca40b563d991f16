using ZalriLio.Installer.CompressionInterfaces;

namespace ZalriLio.CompressEngine
{
    /// <summary>
    /// A compress file interface
    /// </summary>
    public interface ICompressFile : IBaseCompressFile
    {
        bool Is64Bit { get; }

        /// <summary>
        /// Add the given file or given directory to the C file as if it was from a given path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="installerItCameFrom"></param>
        void AddFiles(string path, string installerItCameFrom);
        
        /// <summary>
        /// Add the given file or given directory to the C file as if it was from a given 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="logicalStart"></param>
        /// <param name="installerItCameFrom"></param>
        void AddFiles(string path, string logicalStart, string installerItCameFrom);
    }
}
