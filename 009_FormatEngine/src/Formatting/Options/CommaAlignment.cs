/*
 * Comma alignment choices; the obsolete EndOfLine still holds 1, which keeps ToList = 2 through
 * ToStatement = 4.
 */
using System;

namespace Format.Engine.Formatting.Options
{
    public enum CommaAlignment
    {
        [Obsolete]
        EndOfLine = 1,
        ToList,
        AsPartOfList,
        ToStatement
    }
}
