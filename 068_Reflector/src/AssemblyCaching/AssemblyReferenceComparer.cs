/*
 * Two assembly references are equal when their locations are the same path or point to files with
 * matching MD5 content, and a reference's hash code comes from its file's digest, so both members
 * read the file at Location.
 */
using System.Collections.Generic;
using System.Text;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching {
    internal class AssemblyReferenceComparer : IEqualityComparer<AssemblyReference> {
        public bool Equals(AssemblyReference first, AssemblyReference second) {
            return FileComparer.FilesEqual(first.Location, second.Location);
        }

        public int GetHashCode(AssemblyReference reference) {
            ASCIIEncoding asciiencoding = new ASCIIEncoding();
            return asciiencoding.GetString(FileComparer.ComputeFileHash(reference.Location)).GetHashCode();
        }
    }
}
