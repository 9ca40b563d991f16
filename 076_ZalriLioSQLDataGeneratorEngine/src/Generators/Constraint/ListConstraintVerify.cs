/*
 * Small sequence helpers for concatenating, mapping with a delegate, copying to lists or arrays
 * and joining item strings with commas; ValueSet is an empty abstract base.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint {
	internal class IterUtil {
		public delegate R Fn<R, T>(T value);

		public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] lists) {
			return new List<IEnumerable<T>>(lists).SelectMany(list => list);
		}

		public static List<T> ToList<T>(IEnumerable<T> enumerable) {
			return new List<T>(enumerable);
		}

		public static IEnumerable<R> Map<R, T>(IEnumerable<T> collection, Fn<R, T> fn) {
			return collection.Select(o => fn(o));
		}

		public static T[] ToArray<T>(IEnumerable<T> enumerable) {
			return new List<T>(enumerable).ToArray();
		}

		public static string ToString<T>(T x) {
			return x.ToString();
		}

		/// <summary>
		/// Example: 1, 2, 3 gives "1,2,3" and an empty sequence gives an empty string; a null item
		/// throws in ToString.
		/// </summary>
		public static string ListToString<T>(IEnumerable<T> x) {
			return string.Join(",",ToArray(Map<string, T>(x, ToString<T>)));
		}

		/// <summary>
		/// Yields the same object forever, so callers must limit how many items they take.
		/// </summary>
		public static System.Collections.IEnumerable Always<T>(T o) {
			while (true) {
				yield return o;
			}
		}
	}

	internal abstract class ValueSet {
	}
}
