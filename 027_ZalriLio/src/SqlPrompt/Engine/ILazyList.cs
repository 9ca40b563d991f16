using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// A list that computes its values on demand, and uses them to populate the list.
    /// </summary>
    /// <typeparam name="T">Type of thing contained in the list.</typeparam>
    public interface ILazyList<T> : IList<T>, IDisposable
    {
        /// <summary>
        /// Specifies whether the count of this list is known, and so will be returned instantly when requested.
        /// </summary>
        bool CountKnown { get; }

        /// <summary>
        /// Load the results of the internal <see cref="IAsyncResult"/> as far as the given index.
        /// </summary>
        /// <param name="count">The index to load to</param>
        void LoadUpTo(int count);

        /// <summary>
        /// Load all contents of the internal <see cref="IAsyncResult"/>.
        /// </summary>
        void LoadAll();
    }
}
