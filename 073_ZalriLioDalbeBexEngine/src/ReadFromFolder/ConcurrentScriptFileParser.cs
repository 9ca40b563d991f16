/*
 * Parses script files one at a time, either directly or through an optional cache, and tallies in
 * one shared CacheResult whether each result came from the cache or was parsed anew. Parse can run
 * on several threads because the tally uses interlocked increments.
 */
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal sealed class ConcurrentScriptFileParser
	{
		private const LexerOptions ParserLexerOptions = (LexerOptions)7;

		private readonly ScriptDatabaseInformation m_DbInfo;

		private readonly IReadFromFolderCache m_Cache;

		public CacheResult CacheResult { get; private set; }

		public ConcurrentScriptFileParser(ScriptDatabaseInformation dbInfo, IReadFromFolderCache cache, ICancellationStatus cancellationStatus)
		{
			m_DbInfo = dbInfo;
			m_Cache = cache;
			CacheResult = new CacheResult();
		}

		public ParseResult Parse(FileInfo file)
		{
			ParseResult parseResult = ParseFile(file);
			if (parseResult.ReadFromCache)
			{
				CacheResult.IncrementReadFromCache();
			}
			else
			{
				CacheResult.IncrementParsedAnew();
			}
			return parseResult;
		}

		private ParseResult ParseFile(FileInfo file)
		{
			// The contents are read with the database's text encoder and passed to whichever parse
			// path runs.
			LazyFileContents lazyFileContents = new LazyFileContents(file, m_DbInfo.TextEncoder).EagerlyLoaded();
			// With no cache, every file is parsed directly and so counts as parsed anew.
			if (m_Cache == null)
			{
				return new TSQLParser(file, lazyFileContents, ParserLexerOptions).Parse();
			}
			return m_Cache.ParseFile(file, lazyFileContents, ParserLexerOptions);
		}
	}
}
