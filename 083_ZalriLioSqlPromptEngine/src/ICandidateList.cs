using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// An ordered, indexable list of candidates that can also be enumerated.
    /// </summary>
    public interface ICandidateList : IEnumerable<ICandidate>
    {
        /// <summary>
        /// Gets the number of candidates in this list.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns the candidate at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the candidate to return.</param>
        /// <returns>The candidate as the specified index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when <paramref name="index"/> is less than zero or greater than or equal to the number of candidates
        /// in this list</exception>
        ICandidate this[int index] { get; }

        /// <summary>
        /// Returns the candidates at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the candidate to return.</param>
        /// <param name="count">The number of candidates to return.</param>
        /// <returns>An array of candidates.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when <paramref name="index"/> is less than zero or <paramref name="index"/> + <paramref name="count"/>
        /// would greater than the number of candidates in this list.</exception>
        /// <exception cref="System.ArgumentException">Occurs when <paramref name="count"/> is less than zero.</exception>
        ICandidate[] GetCandidates(int index, int count);

        /// <summary>
        /// Copies candidates from this list to an array.
        /// </summary>
        /// <param name="sourceIndex">The index of the candidate to start copying from.</param>
        /// <param name="target">The array to copy to.</param>
        /// <returns>The number of candidates copied to <paramref name="target"/>.</returns>
        /// <remarks>
        /// This methods copies as many candidates from this list as will fit into <paramref name="target"/> (starting at
        /// index 0) or until the end of this list has been reached.
        /// </remarks>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="target"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Occurs when <paramref name="sourceIndex"/> is less than zero or greater than or equal to the number of candidates
        /// in this list</exception>
        int GetCandidates(int sourceIndex, ICandidate[] target);

        /// <summary>
        /// Copies candidates from this list to an array.
        /// </summary>
        /// <param name="sourceIndex">The index of the candidate to start copying from.</param>
        /// <param name="target">The array to copy to.</param>
        /// <param name="destIndex">The index in <paramref name="target"/> to begin copying to.</param>
        /// <returns>The number of candidates copied to <paramref name="target"/>.</returns>
        /// <remarks>
        /// This methods copies as many candidates from this list as will fit into <paramref name="target"/> (beginning
        /// at <paramref name="destIndex"/>) or until the end of this list has been reached.
        /// </remarks>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="target"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Occurs when <paramref name="sourceIndex"/> is less than zero or greater than or equal to the number of candidates
        /// in this list -OR- <paramref name="destIndex"/> is less than zero or greater than or equal to <c><paramref name="target"/>.Length</c></exception>
        int GetCandidates(int sourceIndex, ICandidate[] target, int destIndex);
    }
}
