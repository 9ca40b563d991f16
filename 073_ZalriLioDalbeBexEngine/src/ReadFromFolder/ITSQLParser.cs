/*
 * Parser contract with a single Parse call that yields a ParseResult; Parse takes no input, so an
 * implementation must already hold the text it parses.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public interface ITSQLParser
    {
        ParseResult Parse();
    }
}
