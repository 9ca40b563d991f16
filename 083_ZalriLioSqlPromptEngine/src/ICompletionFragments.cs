using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Represents a list of fragments that modify a script so that the input SQL text is completed.
    /// </summary>
    public interface ICompletionFragments : IEnumerable<ICompletionFragment>
    {
        /// <summary>
        /// The fragments are indexed from 0 to Count - 1.
        /// </summary>
        int Count { get; }
        ICompletionFragment this[int index] { get; }
    }
}
