using System;
using System.IO;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO
{
    /// <summary>
    /// Provides temporary files in a type-safe manner.  The temporary files are located in the same temporary directory, initialised at construction time.  The encapsulation allows 
    /// tidying away much of the boilerplate of storing the temporary directory itself and allows it to be easily changed if necessary.
    /// </summary>
    internal interface ITemporaryFileManager : IDisposable
    {
        /// <summary>
        /// Callers should check this before requesting files, because the manager owns cleanup on
        /// dispose.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Provides a new temporary filename for a file not currently in existence.
        /// </summary>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetTempFilename();

        /// <summary>
        /// Provides a new temporary filename.  WARNING - this only generates a new filename for a file not currently in existence.  The filename generated will be guaranteed not 
        /// to collide with an existing file.    However, it does not create the file, so a subsequent call to this method can return this filename again unless the client has
        /// created the file to prevent the collision.  For this reason, we recommend always specifying <paramref name="createFile"/> to be true.
        /// </summary>
        /// <param name="createFile">Whether a 0-byte file should be created, essentially reserving the filename and preventing future collisions.</param>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetTempFilename(bool createFile);

        /// <summary>
        /// Provides a new temporary filename.  WARNING - this only generates a new filename for a file not currently in existence.  The filename generated should not collide with an existing file 
        /// as it will create a 0-byte file to reserve the filename, however it is technically possible that another thread or process may have done so in the split second between 
        /// checking and creating.  Therefore, clients are warned that they should typically overwrite any file that already exists with this name.
        /// </summary>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetNewTempFile();

        /// <summary>
        /// Provides a new temporary filename with a specific extension.  WARNING - this only generates a new filename for a file not currently in existence.  It depends on a call to 
        /// <see cref="GetNewTempFile()"/>, so <see cref="GetNewTempFile()"/> comments apply here.
        /// </summary>
        /// <param name="extension">The desired file extension, not including a dot itself</param>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetNewTempFile(string extension);

        /// <summary>
        /// Provides a new temporary filename within a specific sub-directory, with a specific extension.  WARNING - this only generates a new filename for a file not currently in existence.  This returns the full path for the new file, combining the supplied sub-directory and file extension.  It depends on a call to 
        /// <see cref="GetNewTempFile(string)"/>, so <see cref="GetNewTempFile(string)"/> comments apply here.
        /// </summary>
        /// <param name="subDir">The desired subdirectory</param>
        /// <param name="extension">The desired file extension, not including a dot itself</param>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetNewTempFile(string subDir, string extension);

        /// <summary>
        /// Provides a new temporary filename with specified behaviour options for the TemporaryFileManager lifetime.  WARNING - this only generates a new filename for a file not currently in existence.  The filename generated should not collide with an existing file 
        /// as it will create a 0-byte file to reserve the filename if the appropriate flag is set, however it is technically possible that another thread or process may have done so
        /// in the split second between checking and creating.  Therefore, clients are warned that they should typically overwrite any file that already exists with this name even when specifying
        /// the create flag.
        /// </summary>
        /// <param name="createFile">Whether a 0-byte file should be created, essentially reserving the filename and preventing future collisions.</param>
        /// <param name="deleteOnDispose">Whether this file should be deleted when the ITemporaryFileManager is disposed</param>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetNewTempFile(bool createFile, bool deleteOnDispose);

        /// <summary>
        /// Provides a new temporary filename within a specific sub-directory, with a specific extension and also with specified behaviour options for the TemporaryFileManager lifetime.  WARNING - this only generates a new filename for a file not currently in existence.  
        /// The filename generated should not collide with an existing file, as it will create a 0-byte file to reserve the filename if the appropriate flag is set, however it is technically possible that another thread or process may have done so
        /// in the split second between checking and creating.  Therefore, clients are warned that they should typically overwrite any file that already exists with this name even when specifying
        /// the create flag.
        /// </summary>
        /// <param name="subDir">The desired subdirectory</param>
        /// <param name="extension">The desired file extension, not including a dot itself</param>
        /// <param name="createFile">Whether a 0-byte file should be created, essentially reserving the filename and preventing future collisions.</param>
        /// <param name="deleteOnDispose">Whether this file should be deleted when the ITemporaryFileManager is disposed</param>
        /// <returns>The guaranteed-unused temporary filename</returns>
        string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose);

        /// <summary>
        /// Provides the name of a guaranteed-unused temporary subdirectory, that is a subdirectory within the main temporary directory managed by this ITemporaryFileManager instance.  The
        /// directory may not yet exist, so clients must be aware of this and handle the possibility of using a non-extant directory.  It may be tempting to attempt to prevent this,
        /// however we know that it is technically impossible to completely guard against another thread or process performing actions on a file system that cannot be part of a transaction.
        /// Therefore it is most proactive to accept the possibility of this in the design of the consuming code and handle it appropriately.
        /// NOTE - this item uses a naming convention with leading capital letters, so that it can be differentiated from
        /// an ordinary subdirectory path returned by <see cref="GetNewTempDirectory()"/>
        /// </summary>
        /// <returns></returns>
        string GetTempSubdirectoryName();

        /// <summary>
        /// Provides a guaranteed-unused temporary directory.  NOTE - this item uses a naming convention with leading capital letters, so that it can be differentiated from
        /// a string returned by <see cref="GetTempSubdirectoryName"/>
        /// </summary>
        /// <returns>A DirectoryInfo for the new directory</returns>
        DirectoryInfo GetNewTempDirectory();

        /// <summary>
        /// Provides a guaranteed-unused temporary directory, and specifies that this directory should not be deleted when the ITemporaryFileManager instance is disposed.  NOTE - this item 
        /// uses a naming convention with leading capital letters, so that it can be differentiated from a string returned by <see cref="GetTempSubdirectoryName"/>
        /// </summary>
        /// <param name="deleteOnDispose">Whether this directory should be deleted when the ITemporaryFileManager is disposed</param>
        /// <returns>A DirectoryInfo for the new directory</returns>
        DirectoryInfo GetNewTempDirectory(bool deleteOnDispose);

        /// <summary>
        /// Tells the manager to register a specific file or directory for deletion when the manager is disposed.  Useful for files that are programmatically generated and that you 
        /// wish to have an automatic lifetime for.
        /// </summary>
        /// <param name="path">The filename or directory path of the file or directory to be deleted - usually acquired from a call to GetTempFilename()</param>
        void RegisterFileOrDirectory(string path);

        /// <summary>
        /// Deletes a temporary file created by this class.
        /// </summary>
        /// <param name="filename">The file to be deleted</param>
        /// <returns>Whether the file was deleted or not</returns>
        /// <exception cref="InvalidOperationException">If <paramref name="filename"/> is not in the temporary directory managed by this class.</exception>
        bool DeleteFile(string filename);

        /// <summary>
        /// Deletes a temporary directory created by this class.
        /// </summary>
        /// <param name="dirname">The directory to be deleted</param>
        /// <returns>Whether the directory was deleted or not</returns>
        /// <exception cref="InvalidOperationException">If <paramref name="dirname"/> is not in the temporary directory managed by this class.</exception>
        bool DeleteDirectory(string dirname);
    }
}
