/*
 * Exposes the lexer's literal strings and the parser's function and built-in data type names as
 * static sequences; the literals come from a lexer built over empty input.
 */
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.ASTParser
{
    public static class StructureParserLists
    {
        public static readonly IEnumerable<string> Literals =
            new StructureLexer(new StringReader(string.Empty)).Literals;

        public static readonly IEnumerable<string> FunctionNames = StructureParser.FunctionNames;

        public static readonly IEnumerable<string> BuiltInDataTypes = StructureParser.BuiltInDatatypes;
    }
}
