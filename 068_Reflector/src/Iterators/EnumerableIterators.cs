using System;
using System.Collections.Generic;

namespace Iterators
{
	/// <summary>
	/// Lazy conversion and filtering helpers for sequences
	/// </summary>
	internal static class EnumerableIterators
	{

		/// <summary>
		/// Converts the items 
		/// </summary>
		/// <typeparam name="T">The type of the source items.</typeparam>
		/// <typeparam name="U">The type of the converted items.</typeparam>
		/// <param name="list">The source items.</param>
		/// <param name="converter">Converts each item.</param>
		/// <returns>The converted items.</returns>
		public static IEnumerable<U> ConvertAll<T,U>(this IEnumerable<T> list, Converter<T,U> converter)
		{
			// Deferred: nothing is converted until the result is enumerated, and each enumeration
			// calls the converter again.
			foreach (T item in list)
				yield return converter(item);
		}

        /// <summary>
        /// Returns the items that match the predicate
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="list">The source items.</param>
        /// <param name="predicate">Decides which items are returned.</param>
        /// <returns>The matching items.</returns>
        public static IEnumerable<T> FindAll<T>(this IEnumerable<T> list, Predicate<T> predicate)
        {
            foreach (T item in list)
            {
                // The predicate runs lazily, once per item on each enumeration of the result.
                if (predicate(item))
                    yield return item;
            }
        }
	}

}
