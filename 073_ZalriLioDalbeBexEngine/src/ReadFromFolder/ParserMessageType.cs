/*
 * Kinds of message the parser can record, each stored in a single byte.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public enum ParserMessageType : byte
    {
        InvalidSyntax,
        IgnoredStatement,
        IfClauseTakenAsTrue,
        ReferenceNotFound
    }
}
