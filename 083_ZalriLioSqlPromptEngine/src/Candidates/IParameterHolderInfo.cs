/*
 * Exposes a list of parameter candidates for anything that takes parameters.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IParameterHolderInfo
    {
        IList<ICandidate> Parameters { get; }
    }
}
