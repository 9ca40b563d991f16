/*
 * Keeps UTF-8 text blobs, keyed by 64-bit ids, in a temporary file on disk, with an in-memory map
 * from each id to its offset and size. Each store appends to the end of the file. A set records
 * the ids whose text is flagged as undecryptable. Serialize writes a version, then each blob as
 * id, size and bytes in file order, then the flagged ids. The reading constructor opens a fresh
 * temporary file and appends every blob to it again. One lock guards the file and offset map, and
 * a second lock guards the flag set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Class couples with the serialising code used in SerializableDatabase to hide Blob 
    /// objects from proto.
    /// </summary>
    /// 
    public class SerializableBlobStore : DisposableBase, IBlobStore
    {
        /// <summary>
        /// Shared by all instances to name and later delete their temporary files.
        /// </summary>
        private static readonly TemporaryFileManager s_TempFiles = new TemporaryFileManager("SC_BS_");

        private FileStream m_FileStream;
        private readonly string m_FileName;
        /// <summary>
        /// Offset where the next append starts. It only grows, so storing an existing id again
        /// leaves its old bytes in the file without any reference to them.
        /// </summary>
        private long m_EndPosition = 0x00;
        private readonly object m_StreamLock = new object();
        private readonly object m_UndecryptableLock = new object();

        private readonly Dictionary<UInt64, Blob> m_FilePositions = new Dictionary<UInt64, Blob>();
        /// <summary>
        /// Ids in this set make Decryptable return false.
        /// </summary>
        private readonly HashSet<UInt64> m_Undecryptable = new HashSet<UInt64>();

        private struct Blob
        {
            public long Position;
            public int Size;
        }

        /// <summary>
        /// FileMode.Create opens a new, empty file under the fresh temporary name.
        /// </summary>
        public SerializableBlobStore()
        {
            // grab a temp name
            m_FileName = s_TempFiles.GetNewTempFile();

            // take the name, and open a file for writing
            m_FileStream = new FileStream(m_FileName, FileMode.Create);
        }

        /// <summary>
        /// If any step fails, the store is disposed so the temporary file is deleted, and the
        /// exception is rethrown.
        /// </summary>
        public SerializableBlobStore(NullableBinaryReader reader) : this()
        {
            try
            {
            var version = reader.ReadSingle();

            // tempory storage for upgrade
            byte[] encryptionNoticeBytes =  Encoding.UTF8.GetBytes("-- Text was encrypted");

            int count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                UInt64 blobId;
                // Versions before 1.1 stored 32-bit ids, which are widened here to the 64-bit key.
                if (version < 1.1f) // legacy 32 bits versions
                    blobId = (UInt64)reader.ReadInt32();
                else
                    blobId = reader.ReadUInt64();

                var contentLength = reader.ReadInt32();
                var contentBytes = ReadBlobContent(reader, contentLength);
                // Before 7.0 there was no separate flag list, so a blob counts as undecryptable
                // only when its bytes exactly equal the UTF-8 marker text.
                if (version < 7.0f) // legacy versions used string comparison to deal with unknown encoded text
                {
                    if (contentBytes.Length == encryptionNoticeBytes.Length)
                    {
                        var containsEncryptionNotice = true;
                        for (int j = 0; j < contentBytes.Length; j++)
                        {
                            if (contentBytes[j] != encryptionNoticeBytes[j])
                                containsEncryptionNotice = false;
                        }
                        if (containsEncryptionNotice)
                            m_Undecryptable.Add(blobId);
                    }
                }
                StoreBlobBytes(blobId, contentBytes);
            }
            // for version >= 7.0, we now record a list of undecipherable blobs separately
            if (version >= 7.0)
            {
                count = reader.ReadInt32();
                m_Undecryptable = new HashSet<ulong>();
                for (var i = 0; i < count; i++)
                    m_Undecryptable.Add(reader.ReadUInt64());
            }
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Rejects a negative length and reads in pieces of up to 81920 bytes, throwing
        /// EndOfStreamException if the input ends early. A length of 0 skips the loop and returns
        /// an empty array.
        /// </summary>
        private static byte[] ReadBlobContent(NullableBinaryReader reader, int length)
        {
            const int chunkSize = 81920;
            if (length < 0)
                throw new InvalidDataException("Invalid blob length in snapshot.");

            using (var content = new MemoryStream())
            {
                var buffer = new byte[Math.Min(length, chunkSize)];
                var remaining = length;
                while (remaining > 0)
                {
                    var read = reader.Read(buffer, 0, Math.Min(remaining, buffer.Length));
                    if (read <= 0)
                        throw new EndOfStreamException();
                    content.Write(buffer, 0, read);
                    remaining -= read;
                }
                return content.ToArray();
            }
        }

        public virtual void Serialize(NullableBinaryWriter writer)
        {
            // Writing 7 makes the reader take the separate flag-list branch.
            writer.Write(7f);
            writer.Write(m_FilePositions.Count);
            var orderedIds = new ulong[m_FilePositions.Count];
            m_FilePositions.Keys.CopyTo(orderedIds, 0);
            // Ids are ordered by their offset in the file, so reading the data back appends the
            // blobs in that same order.
            Array.Sort(orderedIds, new FileOrderer(m_FilePositions));
            for (int i = 0; i < m_FilePositions.Count; i++)
            {
                var id = orderedIds[i];
                var blob = m_FilePositions[id];
                
                // write the id
                writer.Write(id);
                // write size
                writer.Write(blob.Size);
                // write the blob
                var blobBytes = GetBlobBytes(id);
                // The size was written just before, so the reader can pass it to ReadBlobContent.
                writer.Write(blobBytes);
            }

            writer.Write(m_Undecryptable.Count);
            foreach (var blob in m_Undecryptable)
            {
                writer.Write(blob);
            }
        }
        /// <summary>
        /// Orders ids by their stored file offset. Equal offsets compare as equal.
        /// </summary>
        private sealed class FileOrderer : IComparer<UInt64>
        {
            private readonly Dictionary<UInt64, Blob> m_FilePositions;
            public FileOrderer(Dictionary<UInt64, Blob> filePositions)
            {
                m_FilePositions = filePositions;
            }

            public int Compare(UInt64 x, UInt64 y)
            {
                var p = m_FilePositions[x];
                var q = m_FilePositions[y];
                if (p.Position < q.Position)
                    return -1;
                if (p.Position > q.Position)
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// Under the stream lock, seeks to the end offset, appends the bytes and records where they
        /// went. For example, with the end at 100, a 20-byte blob is stored at position 100 with
        /// size 20, and the end moves to 120.
        /// </summary>
        public void StoreBlobBytes(UInt64 id, byte[] bytes)
        {
            // how do we control multiple access to the file?
            lock (m_StreamLock)
            {
                // seek to the end of the file
                m_FileStream.Seek(m_EndPosition, SeekOrigin.Begin);
                // create store
                var blob = new Blob { Position = m_EndPosition };
                
                // write byte array to end
                m_FileStream.Write(bytes, 0, bytes.Length);

				blob.Size = bytes.Length;

                // store the offset in the dictionary.
                m_FilePositions[id] = blob;
                // tell ourselves where the end is.
                m_EndPosition += bytes.Length;
            }
        }

        /// <summary>
        /// The int overloads cast the id to UInt64 and default to decryptable.
        /// </summary>
        public void StoreBlob(int id, string text)
        {
            StoreBlob((UInt64) id, text, true);
        }

        public void StoreBlob(int id, string text, bool decryptable) 
        {
            StoreBlob((UInt64) id, text, decryptable);
        }

        public void StoreBlob(UInt64 id, string text, bool decryptable = true)
        {
            // grab string bytes
            var bytes = Encoding.UTF8.GetBytes(text);
            // Holding the flag lock across the store keeps the bytes and their flag in step. The
            // stream lock is taken inside it.
            lock(m_UndecryptableLock)
            {
                // pass the bytes to another function
                StoreBlobBytes(id, bytes);
                if (decryptable)
                {
                    m_Undecryptable.Remove(id);
                }
                else
                {
                    m_Undecryptable.Add(id);
                }

            }

        }

        /// <summary>
        /// Throws once the store is disposed, and returns null for an id that was never stored.
        /// </summary>
        public virtual byte[] GetBlobBytes(UInt64 id) 
        {
            CheckDisposed();
            // find the blob position 
            Blob blob;
            // how do we control multiple access to the file?
            lock (m_StreamLock)
            {
                if (m_FilePositions.TryGetValue(id, out blob) == false) return null;
                // seek to the start of the blob
                m_FileStream.Seek(blob.Position, SeekOrigin.Begin);
                // create a buffer and read the bytes
                var bytes = new byte[blob.Size];
                m_FileStream.Read(bytes, 0, bytes.Length);

                return bytes;
            }
        }

        public string GetBlob(int id)
        {
            return GetBlob((UInt64) id);
        }

        public string GetBlob(UInt64 id)
        {
            // Returns null for an unknown id, and otherwise decodes the bytes as UTF-8.
            var bytes = GetBlobBytes(id);
            if (bytes == null) return null;

            // convert to string
            return Encoding.UTF8.GetString(bytes);
        }
        

        public bool ContainsID(int id)
        {
            return ContainsID((UInt64) id);
        }

        internal virtual bool ContainsID(UInt64 id)
        {
            // Takes the stream lock because the offset map is only changed while that lock is
            // held.
            lock (m_StreamLock)
                return m_FilePositions.ContainsKey(id);
        }

        public bool Decryptable(int id)
        {
            return Decryptable((UInt64) id);
        }

        internal virtual bool Decryptable(UInt64 id)
        {
            // An id that was never stored also reports true, since only flagged ids return false.
            lock (m_UndecryptableLock)
                return !m_Undecryptable.Contains(id);
        }

        /// <summary>
        /// Closes and deletes the temporary file, ignoring any error. The stream is then set to
        /// null so that a second call does nothing with the file.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_FileStream != null)
            {
                try
                {
                    m_FileStream.Close();
                    s_TempFiles.DeleteFile(m_FileName);
                }
                catch
                {
                }
            }

            m_FileStream = null;
            base.Dispose(disposing);
        }
    }
}
