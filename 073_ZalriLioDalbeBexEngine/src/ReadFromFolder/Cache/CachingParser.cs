/*
 * Parses the file with the wrapped parser, appends the resulting ASTs and parser errors to the
 * cache, and then returns the parse result unchanged.
 */
using System.IO;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    internal class CachingParser : ITSQLParser
    {
        private readonly FileInfo m_Filename;
        private readonly ITSQLParser m_TSQLParser;
        private readonly PersistentCache m_Cache;

        internal CachingParser(FileInfo fileInfo, PersistentCache cache, ITSQLParser parser)
        {
            m_Filename = fileInfo;
            m_Cache = cache;
            m_TSQLParser = parser;
        }

        public ParseResult Parse()
        {
            var result = m_TSQLParser.Parse();
            // The list is materialized so that WriteToCache can take its Count and serialize the
            // same elements.
            var serializableElements = result.Results.Select(e => new SerializableElement(e)).ToList();
            m_Cache.WriteToCache(m_Filename, serializableElements, result.ParserErrors);
            return result;
        }
    }
}
