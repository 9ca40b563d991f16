/*
 * Disposable cache that returns a ParseResult for a file from its lazily loaded contents and lexer
 * options; it is kept under CacheFolderLocation and saved by PersistMetadata.
 */
using System;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Factory;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    public interface IReadFromFolderCache : IDisposable
    {
        ParseResult ParseFile(FileInfo fileInfo, LazyFileContents lazyFileContents, LexerOptions lexerOptions);
        string CacheFolderLocation { get; }
        void PersistMetadata();
    }
}
