using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Holds candidate lists. ListCount counts the lists, while TotalItemCount counts the
    /// candidates in all of them; for example, lists of 3 and 5 give ListCount 2 and TotalItemCount
    /// 8.
    /// </summary>
    public interface ICandidateLists : IEnumerable<ICandidateList>
    {
        int ListCount { get; }

        /// <summary>
        /// Gets the total number of candidates in this collection across all lists.
        /// </summary>
        int TotalItemCount { get; }

        /// <summary>
        /// Gets the candidate list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the candidate list to return.</param>
        /// <returns>The candidate list as the specified index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when <paramref name="index"/> is less than zero or greater than or equal to the number of candidate lists
        /// in this list</exception>
        ICandidateList this[int index] { get; }
    }
}
