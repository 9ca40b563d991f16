/*
 * Holds a list of files and maps the name of each non-null file to the SHA-1 hash of its whole
 * content, using one hash object for all the files.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Linq;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    internal sealed class FolderFileSet : List<FileInfo>
    {
        internal bool HasFiles
        {
            get { return Count > 0; }
        }

        /// <summary>
        /// Each read hashes every file from disk again, because the result is not cached.
        /// </summary>
        internal Dictionary<string, byte[]> Hashes
        {
            get
            {
                using (HashAlgorithm hashAlgorithm = SHA1.Create())
                {
                    // Names are compared without regard to case, so two files whose names differ
                    // only in case make Add throw.
                    var hashes = new Dictionary<string, byte[]>(System.StringComparer.OrdinalIgnoreCase);
                    foreach (FileInfo info in this.Where(info => info != null))
                        hashes.Add(info.Name, GetHash(info, hashAlgorithm));

                    return hashes;
                }
            }
        }

        private static byte[] GetHash(FileInfo file, HashAlgorithm hashAlgorithm)
        {
            // The file is opened read-only and closed as soon as its hash is computed.
            using (FileStream inStream = new FileStream(file.FullName, FileMode.Open, System.IO.FileAccess.Read))
                return hashAlgorithm.ComputeHash(inStream);
        }
    }
}
