/*
 * Decides whether two paths hold the same file content. Paths that are equal, ignoring case, match
 * without touching the disk. Otherwise both files must exist and their MD5 digests of the full
 * contents must match. ComputeFileHash opens the file read-only and also supplies
 * AssemblyReferenceComparer's hash codes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace AssemblyCaching {
    internal static class FileComparer {
        public static bool FilesEqual(string firstPath, string secondPath) {
            if (firstPath.Equals(secondPath, StringComparison.InvariantCultureIgnoreCase)) {
                return true;
            }
            if (File.Exists(firstPath) && File.Exists(secondPath)) {
                byte[] firstHash = FileComparer.ComputeFileHash(firstPath);
                byte[] secondHash = FileComparer.ComputeFileHash(secondPath);
                // Both arrays are MD5 digests of the same fixed length, so indexing secondHash by
                // firstHash's length stays in range.
                for (int i = 0; i < firstHash.Length; i++) {
                    if (firstHash[i] != secondHash[i]) {
                        return false;
                    }
                }
                return true;
            }
            // A missing file on either side means unequal, even when the other file exists.
            return false;
        }

        public static byte[] ComputeFileHash(string path) {
            byte[] hash;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                MD5 md = new MD5CryptoServiceProvider();
                hash = md.ComputeHash(fileStream);
            }
            return hash;
        }
    }
}
