using System;
using System.IO;

namespace ZalriLio.CompressEngine
{
    /// <summary>
    /// Compress a set of files in to a compressed file. 
    /// Unlike other other compression tools the compressed file structure is optimised for in file searching.
    /// This allows a compressed file much bigger than the RAM available to be opened and the individual files 
    /// can be accessed very quickly without unneccissary decompression.
    /// </summary>
    /// <example>
    /// using (Compress mycompress = new Compress())        // Create new instance
    /// {
    ///    mycompress.Create(@"c:\myfile.sqb", FileAccess.Write, COMPRESSION_STYLE.Native);    // Create a new file to write to
    ///    mycompress.AddFiles(@"c:\source");      // Add all of the files from the source folder
    /// }
    /// </example>
    public sealed class Compress : IDisposable
    {
        // Engine for the compression
        Engine engine;

        /// <summary>
        /// Opens an existing compressed file.
        /// </summary>
        /// <param name="compressedFile">Name of the compressed file</param>
        /// <returns>True if the command was successful</returns>
        public bool Open(string compressedFile, FileAccess access)
        {
            // This check runs before any engine is made, so a missing file leaves no engine
            // behind.
            if (!File.Exists(compressedFile))
            {
                throw new ApplicationException("Compressed file does not exist!");
            }

            engine = new Engine();

            return engine.Open(compressedFile, access);
        }

        /// <summary>
        /// Creates a compressed file.
        /// </summary>
        public bool Create(string compressedFile, FileAccess access, COMPRESSION_STYLE compression)
        {

            // Creating a file needs write access, so Read alone is refused.
            if (access == FileAccess.Read)
            {
                throw new ApplicationException("Cannot create a file with Read permision");
            }

            // An existing archive is never overwritten; use Open for it instead.
            if (File.Exists(compressedFile))
            {
                throw new ApplicationException("Compressed file already exists");
            }

            engine = new Engine();

            return engine.Create(compressedFile, access, compression);

        }

        /// <summary>
        /// Add files to the existing compressed file.
        /// </summary>
        /// <param name="path">The physical start path to compress from</param>
        /// <param name="logicalStart">The logical start path for secondary navigation</param>
        /// <returns>True if the command is successful</returns>
        public bool AddFiles(string path, string logicalStart)
        {
            return AddHelper(path, logicalStart);
        }

        /// <summary>
        /// Add files to the existing compressed file.
        /// </summary>
        /// <param name="path">The physical start path to compress from</param>
        /// <returns>True if the command is successful</returns>
        public bool AddFiles(string path)
        {
            // Without a logical start, the tree is stored under the root "\".
            return AddFiles(path, "\\");
        }
        
        private bool AddHelper(string path, string logicalStart)
        {
            DirectoryInfo di = new DirectoryInfo(path);

            // Add all of the files in the directory
            foreach (FileInfo myfile in di.GetFiles())
            {
                // Each file is stored under the logical path, not its physical folder. Files of a
                // folder are added before its subfolders are walked.
                engine.AddFile(myfile.FullName, logicalStart);
            }

            // Add all of the subdirectories 
            foreach (DirectoryInfo mydirectory in di.GetDirectories())
            {
                // Each subfolder recurses through AddFiles, which calls back into AddHelper. Its
                // logical path is the parent's logical path plus the folder name, so c:\source\a\b
                // maps to \a\b when the root is "\".
                AddFiles(mydirectory.FullName, Path.Combine(logicalStart, mydirectory.Name));
            }

            // This always returns true once the walk finishes; any failure surfaces as an
            // exception instead.
            return true;
        }

        /// <summary>
        /// Close the cmoppressed file. This flushes all buffers. 
        /// Not calling this funciton before closing the application will make the compressed file corrupt.
        /// </summary>
        /// <returns>True if the command was successful</returns>
        public bool Close()
        {
            // Open or Create must have been called first, otherwise engine is null here.
            engine.Close();

            return true;
        }

        /// <summary>
        /// Disposes this object instance
        /// </summary>
        public void Dispose()
        {
            // This check lets Dispose run even when neither Open nor Create was ever called.
            if (engine != null)
            {
                engine.Dispose();
            }
        }
    }
}
