/*
 * Holds ClrFile entries that are added through Add, written to a NullableBinaryWriter as a count
 * followed by each entry, and rebuilt from a reader in the same layout. After loading,
 * PatchUpAfterDeserialization hands the Database to every entry, and enumeration and Count expose
 * the list.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using ZalriLio.Shared.SQL;
    using ZalriLio.DalbeBex.Engine.Registration;

    public sealed class ClrFiles : IEnumerable<ClrFile>, IEnumerable, IPatchUpAfterDeserialization
    {
        private List<ClrFile> m_ClrFiles;

        internal ClrFiles()
        {
            this.m_ClrFiles = new List<ClrFile>();
        }

        /// <summary>
        /// Reads the Int32 count written by Serialize, then that many ClrFile records. Each record
        /// goes through Add, so the stored order comes from Add's placement rather than directly
        /// from the stream.
        /// </summary>
        internal ClrFiles(NullableBinaryReader reader)
        {
            int count = reader.ReadInt32();
            this.m_ClrFiles = new List<ClrFile>(count);
            for (int i = 0; i < count; i++)
            {
                this.Add(new ClrFile(reader));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Add(ClrFile value)
        {
            if (this.m_ClrFiles.Count == 0)
            {
                this.m_ClrFiles.Add(value);
            }
            else
            {
                // The search starts at position 1. The value goes before the first entry from the
                // second one onward whose Name compares greater, or at the end if there is none;
                // for example, [B, D] plus C gives [B, C, D].
                int index = 1;
                while (index < this.m_ClrFiles.Count)
                {
                    if (this.m_ClrFiles[index].Name.CompareTo(value.Name) > 0)
                    {
                        break;
                    }
                    index++;
                }
                this.m_ClrFiles.Insert(index, value);
            }
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            foreach (ClrFile file in this.m_ClrFiles)
            {
                file.PatchUpAfterDeserialization(database);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<ClrFile> GetEnumerator()
        {
            return this.m_ClrFiles.GetEnumerator();
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(this.m_ClrFiles.Count);
            foreach (ClrFile file in this.m_ClrFiles)
            {
                file.Serialize(writer);
            }
        }

        public int Count =>
            this.m_ClrFiles.Count;
    }
}
