/*
 * Keeps parsed ASTs in two files: an append-only binary AST file and an XML metadata file that
 * maps files to offsets within it. The constructor opens the existing pair when both files are
 * present, and it builds a fresh pair when either is missing or the metadata cannot be read.
 * Writes append to the AST file and then record metadata. When the AST size plus the metadata file
 * size passes the limit, RePack copies the most recently read entries into a new file until it
 * passes half the limit. Three locks guard the writer, the reader and the metadata, and RePack
 * takes all three in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.Utils.IO.Serialization;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    internal class PersistentCache : IDisposable
    {
        // The size AST cache is allowed to grow before repacking is triggered
        private const long c_RepackRatio = 2;
        /// <summary>
        /// Used both as the reader stream's buffer size and as the chunk size in CopyTo.
        /// </summary>
        private const int c_DefaultBufferSize = 4096;

        private readonly string m_CachedParsesFile;
        private readonly string m_AstCacheFile;
        private readonly long m_MaxFileSizeInBytes;

        private bool m_Disposed;
        /// <summary>
        /// One write stream in append mode and one random-access read stream are kept open on the
        /// same file.
        /// </summary>
        private FileStream m_AstCacheReader;
        private FileStream m_AstCacheWriter;

        private CacheMetadata m_CacheMetadata;
        private readonly object m_MetadataLock = new object();

        private readonly object m_ReadLock = new object();
        private readonly object m_WriteLock = new object();

        public PersistentCache(string astCacheFile, long maxFileSizeInBytes, string cachedParsesFile)
        {
            m_AstCacheFile = astCacheFile;
            m_MaxFileSizeInBytes = maxFileSizeInBytes;
            m_CachedParsesFile = cachedParsesFile;

            // Directory.CreateDirectory does nothing when the folder exists, so this is harmless
            // on reuse.
            EnsureTreeExists(Path.GetDirectoryName(astCacheFile));
            EnsureTreeExists(Path.GetDirectoryName(cachedParsesFile));
            if (File.Exists(astCacheFile) && File.Exists(cachedParsesFile))
                OpenExistingCacheIfValid(astCacheFile);
            else
                MakeNewCache(astCacheFile);
        }

        /// <summary>
        /// The folder that holds the AST file, which is what InvalidCacheException tells the user
        /// to clear.
        /// </summary>
        public string CacheFolderLocation { get { return Directory.GetParent(m_AstCacheFile).FullName; } }

        public static void EnsureTreeExists(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void PersistMetadata()
        {
            CheckDisposed();

            Aver.NotNull(m_CacheMetadata, "It only makes sense to persist the metadata if it exists");
            var xmlSerializeFormatter = new XMLSerializeFormatter();
            var registeredTypeName = typeof(CacheMetadata).Name;
            xmlSerializeFormatter.AddType(registeredTypeName, typeof(CacheMetadata));

            lock (m_MetadataLock)
            {
                // The whole metadata object is rewritten to the XML file, under the lock so that
                // no store can change it mid-write.
                xmlSerializeFormatter.SerializeRootObject(m_CachedParsesFile, registeredTypeName, m_CacheMetadata, m_CacheMetadata.Version);
            }
        }

        public void UpdateMetadata(FileInfo fileInfo, ParseDetails parseDetails)
        {
            CheckDisposed();

            lock (m_MetadataLock)
            {
                m_CacheMetadata.Store(fileInfo, parseDetails);
            }

            // IsFull runs outside the metadata lock; it takes the write lock itself.
            if (IsFull())
            {
                RePack();
            }
        }

        private void CheckDisposed()
        {
            if (m_Disposed)
                throw new ObjectDisposedException("Attempting to use a disposed IReadFromFolderCache");
        }

        public bool IsValueCached(FileInfo fileInfo, out ParseDetails parseDetails)
        {
            CheckDisposed();

            lock (m_MetadataLock)
            {
                // The lock is needed because a lookup changes state: it sets LastReadTime and may
                // add or refresh a hash entry.
                return m_CacheMetadata.TryGetValueAndUpdateReadTime(fileInfo, out parseDetails);
            }
        }

        internal T ReadFromCache<T>(long astOffset, Func<BinaryReader, T> read)
        {
            CheckDisposed();

            lock (m_ReadLock)
            {
                // The reader stream is shared, so the seek and the read must happen under the same
                // lock or another read could move the position in between.
                m_AstCacheReader.Seek(astOffset, SeekOrigin.Begin);
                // The BinaryReader is not disposed, because disposing it would close the shared
                // stream.
                var binaryReader = new BinaryReader(m_AstCacheReader);
                return read(binaryReader);
            }
        }

        internal void WriteToCache(FileInfo fullName, ICollection<SerializableElement> asts, IEnumerable<ParserError> parserErrors)
        {
            CheckDisposed();

            long astOffset, astByteLength;
            lock (m_WriteLock)
            {
                // In append mode the position is the current end of the file, which becomes this
                // entry's offset.
                astOffset = m_AstCacheWriter.Position;
                var binaryWriter = new BinaryWriter(m_AstCacheWriter);
                foreach (var ast in asts)
                {
                    ast.Serialize(binaryWriter);
                }
                // The flush makes the bytes visible to the separate reader stream. For example, a
                // position of 1000 before and 1350 after gives offset 1000 and length 350.
                m_AstCacheWriter.Flush();
                astByteLength = m_AstCacheWriter.Position - astOffset;

            // This runs while the write lock is still held; RePack takes that lock again, which
            // works because C# locks are reentrant on the same thread.
            UpdateMetadata(fullName, new ParseDetails
                {
                    LastReadTime = DateTime.UtcNow,
                    AstOffset = astOffset,
                    AstCount = asts.Count,
                    AstLength = astByteLength,
                    ParserErrors = parserErrors.ToList()
                });
            }
        }

        private void OpenExistingCacheIfValid(string astCacheFile)
        {
            CheckDisposed();

            try
            {
                OpenExistingCache(astCacheFile);
            }
            catch (InvalidCacheException exception)
            {
                EngineLogger.Engine.LogError(exception);
                MakeNewCache(astCacheFile);
            }
        }

        private void OpenExistingCache(string astCacheFile)
        {
            CheckDisposed();

            // The FileShare flags let each stream open the file while the other holds it.
            m_AstCacheWriter = new FileStream(astCacheFile, FileMode.Append, FileAccess.Write, FileShare.Read);
            m_AstCacheReader = new FileStream(astCacheFile, FileMode.Open, FileAccess.Read, FileShare.Write, c_DefaultBufferSize, FileOptions.RandomAccess);
            try
            {
                ReadInMetadata();
            }
            catch (Exception)
            {
                // Both streams are closed before rethrowing, so MakeNewCache can recreate and
                // truncate the file.
                m_AstCacheReader.Dispose();
                m_AstCacheReader = null;
                m_AstCacheWriter.Dispose();
                m_AstCacheWriter = null;
                throw;
            }
        }

        private void ReadInMetadata()
        {
            CheckDisposed();

            var registeredTypeName = typeof(CacheMetadata).Name;
            var xmlSerializeFormatter = new XMLSerializeFormatter();
            xmlSerializeFormatter.AddType(registeredTypeName, typeof(CacheMetadata));

            try
            {
                lock (m_MetadataLock)
                {
                    m_CacheMetadata = (CacheMetadata)xmlSerializeFormatter.DeserializeRootObject(m_CachedParsesFile, registeredTypeName, registeredTypeName);
                }
            }
            catch (SerializationException e)
            {
                // Unreadable XML and unexpected types are all turned into InvalidCacheException so
                // that OpenExistingCacheIfValid rebuilds the cache.
                throw new InvalidCacheException(CacheFolderLocation, e);
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCacheException(CacheFolderLocation, e);
            }
            catch (System.Xml.XmlException e)
            {
                throw new InvalidCacheException(CacheFolderLocation, e);
            }
        }

        private void MakeNewCache(string astCacheFile)
        {
            CheckDisposed();

            // FileMode.Create truncates any previous AST file, so no old offsets stay reachable.
            // FileShare.Read, .NET's default, is spelled out: Mono shares nothing for a write-only stream, which refuses the reader.
            m_AstCacheWriter = new FileStream(astCacheFile, FileMode.Create, FileAccess.Write, FileShare.Read);
            m_AstCacheReader = new FileStream(astCacheFile, FileMode.Open, FileAccess.Read, FileShare.Write, c_DefaultBufferSize, FileOptions.RandomAccess);
            m_CacheMetadata = new CacheMetadata();

            // Empty metadata is written at once so the files on disk match the truncated AST file.
            PersistMetadata();
        }

        private bool IsFull()
        {
            CheckDisposed();

            lock (m_WriteLock)
            {
                // For example, with a limit of 52428800 bytes, a writer at 52000000 and a metadata
                // file of 500000 bytes give 52500000, so the cache is full.
                return m_AstCacheWriter.Position + new FileInfo(m_CachedParsesFile).Length > m_MaxFileSizeInBytes;
            }
        }

        private void RePack()
        {
            CheckDisposed();

            // Locks are taken in the order write, read, metadata. WriteToCache also takes write
            // before metadata, which keeps the ordering consistent.
            lock (m_WriteLock)
            {
                lock (m_ReadLock)
                {
                    lock (m_MetadataLock)
                    {
                        var parentDir = Path.GetDirectoryName(m_AstCacheFile);
                        // The new file gets a random name in the same folder and is renamed over
                        // the old file once it is complete.
                        var newAstCacheFile = Path.Combine(parentDir, Path.GetRandomFileName());
                        var newAstWriter = new FileStream(newAstCacheFile, FileMode.Create, FileAccess.Write);
                        var newCacheMetadata = new CacheMetadata();

                        using (var originalAstReader = new BinaryReader(m_AstCacheReader))
                        using (var newAstBinaryWriter = new BinaryWriter(newAstWriter))
                        {
                            long newAstOffset = 0;
                            //Trim back to half the size. Dead ASTs are a good thing to remove
                            foreach (var kv in m_CacheMetadata.OrderedByDescendingReadTime())
                            {
                                var filename = kv.Key;
                                var parsedDetails = kv.Value;
                                var astLength = (int)parsedDetails.AstLength;
                                CopyTo(originalAstReader, newAstBinaryWriter, parsedDetails.AstOffset, astLength);

                                // The same ParseDetails object is moved into the new metadata with
                                // its offset rewritten; entries not reached keep old offsets, but
                                // the old metadata is discarded.
                                parsedDetails.AstOffset = newAstOffset;
                                newCacheMetadata.StoreDirectly(filename, parsedDetails);
                                newAstOffset += astLength;

                                var newBinaryWriterPosistion = newAstOffset;
                                // The entry that crosses the halfway point is still kept. For
                                // example, with a 10 MB limit, copying stops after the first entry
                                // that takes the new file past 5242880 bytes.
                                if (newBinaryWriterPosistion > m_MaxFileSizeInBytes / 2)
                                    break;
                            }
                        }

                        //Dispose of the writer and burn the bridges
                        m_AstCacheReader.Close();
                        m_AstCacheWriter.Close();

                        // The old file is deleted and the new writer closed before the move, so
                        // the file can take the original name.
                        File.Delete(m_AstCacheFile);
                        newAstWriter.Close();
                        File.Move(newAstCacheFile, m_AstCacheFile);

                        //Recreate things as required
                        m_AstCacheWriter = new FileStream(m_AstCacheFile, FileMode.Append, FileAccess.Write, FileShare.Read);
                        m_AstCacheReader = new FileStream(m_AstCacheFile, FileMode.Open, FileAccess.Read, FileShare.Write, c_DefaultBufferSize, FileOptions.RandomAccess);
                        m_CacheMetadata = newCacheMetadata;

                        // The new offsets are saved right away so the metadata on disk matches the
                        // rewritten AST file.
                        PersistMetadata();
                    }
                }
            }
        }

        /// <summary>
        /// Copies in chunks of at most 4096 bytes. The loop ends when the remaining count reaches
        /// 0, since a read of zero bytes returns 0, or at end of stream. For example, 10000 bytes
        /// are copied as 4096, 4096 and 1808.
        /// </summary>
        private void CopyTo(BinaryReader astReader, BinaryWriter astWriter, long byteOffset, int lengthInBytes)
        {
            astReader.BaseStream.Seek(byteOffset, SeekOrigin.Begin);

            var read = 0;
            var total = 0;
            var buffer = new byte[c_DefaultBufferSize];
            var remaining = Math.Min(lengthInBytes - total, buffer.Length);
            while ((read = astReader.Read(buffer, 0, remaining)) > 0)
            {
                astWriter.Write(buffer, 0, read);
                total += read;
                remaining = Math.Min(lengthInBytes - total, buffer.Length);
            }
        }

        public void Dispose()
        {
            // Dispose can be called more than once, and it saves the metadata before the streams
            // are closed.
            if (!m_Disposed)
            {
                if (m_CacheMetadata != null)
                    PersistMetadata();

                if (m_AstCacheReader != null)
                {
                    m_AstCacheReader.Close();
                    m_AstCacheReader = null;
                }
                if (m_AstCacheWriter != null)
                {
                    m_AstCacheWriter.Close();
                    m_AstCacheWriter = null;
                }
                m_Disposed = true;
            }
        }
    }
}
