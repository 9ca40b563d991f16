using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
    /// <summary>
    /// Wraps the WINDOW part of a SELECT statement.
    /// </summary>
    [Serializable]
    public class WindowPart : Element
    {
    }
}
