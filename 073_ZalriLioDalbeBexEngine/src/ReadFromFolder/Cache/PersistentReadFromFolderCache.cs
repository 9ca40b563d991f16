/*
 * Serves parse requests through the persistent cache. Each ParseFile call checks the metadata
 * first: on a hit it reads the ASTs back with CachedParseReader, and on a miss it parses the file
 * with TSQLParser wrapped in CachingParser so the result is stored. PersistMetadata and Dispose
 * pass straight through to the cache.
 */
using System;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Factory;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    public class PersistentReadFromFolderCache : IReadFromFolderCache, IDisposable
    {
        private readonly PersistentCache m_PersistentCache;
        public PersistentReadFromFolderCache(string astCacheFile, string cachedParsesFile, int maxFileSizeInMB)
        {
            // Shifting by 20 turns megabytes into bytes; for example, 100 << 20 gives 104857600.
            // The shift is done in int arithmetic before the result is widened to long.
            m_PersistentCache = new PersistentCache(astCacheFile, maxFileSizeInMB << 20, cachedParsesFile);
        }

        public string CacheFolderLocation
        {
            get { return m_PersistentCache.CacheFolderLocation; }
        }

        public ParseResult ParseFile(FileInfo fileInfo, LazyFileContents lazyFileContents, LexerOptions lexerOptions)
        {
            ITSQLParser tsqlParser;
            LazyFileContents fileContentsLazy = lazyFileContents;
            ParseDetails details;
            // A hit requires both the leaf name and the current content hash to match a stored
            // entry.
            if (m_PersistentCache.IsValueCached(fileInfo, out details))
            {
                tsqlParser = new CachedParseReader(fileInfo, fileContentsLazy, details, m_PersistentCache);
            }
            else
            {
                var t = new TSQLParser(fileInfo, fileContentsLazy, lexerOptions);
                tsqlParser = new CachingParser(fileInfo, m_PersistentCache, t);
            }
            return tsqlParser.Parse();
        }

        public void PersistMetadata()
        {
            m_PersistentCache.PersistMetadata();
        }

        public void Dispose()
        {
            m_PersistentCache.Dispose();
        }
    }
}
