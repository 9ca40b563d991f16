/*
 * Pairs a source file name with an optional content hash and the line profiles gathered for that
 * file. Instances come only from Create, and HasFileHash reports whether a hash was supplied.
 */
namespace ZalriLio.Profiler.Engine.Performance
{
    public sealed class ProfiledSourceFile
    {
        private string fileName;
        /// <summary>
        /// May be null. FileHash returns the caller's array itself, so changing that array changes
        /// what this object reports.
        /// </summary>
        private byte[] fileHash;

        private LineProfiles lineProfiles = new LineProfiles();

        private ProfiledSourceFile(string fileName, byte[] fileHash)
        {
            this.fileName = fileName;
            lineProfiles = new LineProfiles();
            this.fileHash = fileHash;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public static ProfiledSourceFile Create(string fileName, byte[] fileHash)
        {
            ProfiledSourceFile file = new ProfiledSourceFile(fileName, fileHash);
            return file;
        }

        public LineProfiles LineProfiles
        {
            get { return lineProfiles; }
        }

        public bool HasFileHash
        {
            get { return fileHash != null; }
        }

        public byte[] FileHash
        {
            get { return fileHash; }
        }
    }
}
