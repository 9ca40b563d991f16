/*
 * Carries one script file's parse output: its elements, parser errors, whether they came from a
 * cache, and its lazily loaded text.
 */
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public class ParseResult
    {
        public FileInfo FileInfo { get; set; }
        public ICollection<Element> Results { get; set; }
        public IList<ParserError> ParserErrors { get; set; }
        public bool ReadFromCache { get; set; }
        public LazyFileContents FileContents { get; set; }
    }
}
