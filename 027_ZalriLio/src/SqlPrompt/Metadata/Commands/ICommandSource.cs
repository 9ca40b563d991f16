/*
 * Exposes the commands a provider contributes, as one enumerable sequence.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    public interface ICommandSource
    {
        IEnumerable<ICommand> Commands { get; }
    }
}
