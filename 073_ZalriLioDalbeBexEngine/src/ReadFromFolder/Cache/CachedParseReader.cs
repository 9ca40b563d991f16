/*
 * Rebuilds a parse result from the AST cache for a file that had a metadata hit, instead of
 * parsing it again. It seeks to the stored offset and reads back the stored number of elements,
 * then pairs them with the cached parser errors. Any failure while reading is reported as an
 * InvalidCacheException that names the cache folder.
 */
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    internal class CachedParseReader : ITSQLParser
    {
        private readonly FileInfo m_FileInfo;
        private readonly LazyFileContents m_FileContents;
        private readonly ParseDetails m_ParseDetails;
        private readonly PersistentCache m_Cache;

        internal CachedParseReader(FileInfo fileInfo, LazyFileContents fileContents, ParseDetails parseDetails, PersistentCache cache)
        {
            m_FileInfo = fileInfo;
            m_FileContents = fileContents;
            m_ParseDetails = parseDetails;
            m_Cache = cache;
        }

        public ParseResult Parse()
        {
            try
            {
                // ReadFromCache seeks to AstOffset under the cache's read lock and then lets
                // DeserializeAsts read sequentially from there.
                var result = m_Cache.ReadFromCache(m_ParseDetails.AstOffset, DeserializeAsts);
                return new ParseResult
                {
                    FileInfo = m_FileInfo,
                    FileContents = m_FileContents,
                    ReadFromCache = true,
                    Results = result,
                    ParserErrors = m_ParseDetails.ParserErrors
                };
            }
            catch (System.Exception e)
            {
                // Any exception, including a corrupt or truncated AST file, is wrapped so the
                // message names the folder to clear.
                throw new InvalidCacheException(m_Cache.CacheFolderLocation, e);
            }
        }

        private ICollection<Element> DeserializeAsts(BinaryReader binaryReader)
        {
            // Exactly AstCount elements are read; the stored AstLength plays no part in this.
            var results = new List<Element>(m_ParseDetails.AstCount);
            for (var i = 0; i < m_ParseDetails.AstCount; ++i)
            {
                results.Add(SyntaxSerialization.DeSerialize(binaryReader));
            }
            return results;
        }
    }
}
