/*
 * Character cursor for the lexer with Current, Peek by offset and MoveNext; the position type is
 * covariant.
 */
using System;

namespace ZalriLio.Oracle
{
    public interface ILexBuffer<out TScriptPosition> : IDisposable
    {
        TScriptPosition CurrentPosition { get; }

        char Current { get; }
        char Peek(int lookAhead);
        bool MoveNext();
    }
}
