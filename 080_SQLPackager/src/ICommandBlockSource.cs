/*
 * Declares a source that yields command blocks one at a time, plus commands that repeat.
 */
using System.Collections.Generic;

internal interface ICommandBlockSource
{
    IEnumerable<string> NextBlock
    {
        get;
    }

    IList<string> RepeatingCommands
    {
        get;
    }
}
