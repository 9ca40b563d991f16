using System;
using System.IO;

namespace ZalriLio.DalbeBex.Engine
{
    public partial class SnapshotSource
    {
        /// <summary>
        /// When the snapshot was saved: the date that follows the header and version in the file
        /// (as Database.LoadFromStream reads it). A file that is not a snapshot throws
        /// InvalidSnapshotFileException, as loading it does.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                using (var reader = new NullableBinaryReader(new FileStream(FileName, FileMode.Open, FileAccess.Read)))
                {
                    try
                    {
                        if (reader.ReadString() == "DALBEBEX")
                        {
                            reader.ReadSingle();
                            return DateTime.FromOADate(reader.ReadDouble());
                        }
                    }
                    catch (EndOfStreamException)
                    {
                    }
                    throw new InvalidSnapshotFileException("The file is not a valid SQL Compare snapshot", InvalidSnapshotType.InvalidFile);
                }
            }
        }
    }
}
