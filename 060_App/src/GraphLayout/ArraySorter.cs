using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GraphLayout
{
	/// <summary>
	/// Array helpers of the collections. The sorts are stable: equal elements keep their order.
	/// </summary>
	internal static class ArraySorter
	{
		/// <summary>
		/// Sorts the array by the comparer, or by the elements' own order when it is null.
		/// </summary>
		public static void Sort(object[] array, IComparer comparer)
		{
			IComparer order = comparer ?? Comparer.Default;
			object[] sorted = array.OrderBy(item => item, Comparer<object>.Create(order.Compare)).ToArray();
			sorted.CopyTo(array, 0);
		}

		/// <summary>
		/// Sorts the elements from fromIndex up to, not including, toIndex.
		/// </summary>
		public static void Sort<T>(T[] array, int fromIndex, int toIndex, IComparer comparer)
		{
			IComparer order = comparer ?? Comparer.Default;
			T[] sorted = array.Skip(fromIndex).Take(toIndex - fromIndex).OrderBy(item => (object)item, Comparer<object>.Create(order.Compare)).ToArray();
			sorted.CopyTo(array, fromIndex);
		}

		public static void Fill<T>(T[] array, T value)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = value;
			}
		}

		/// <summary>
		/// Sorts the array by the elements' own order.
		/// </summary>
		public static void Sort(object[] array)
		{
			Sort(array, null);
		}

		/// <summary>
		/// The array as a list of its elements, in order.
		/// </summary>
		public static Collections.IObjectList AsList<T>(T[] array)
		{
			ObjectList list = new ObjectList(array.Length);
			foreach (T item in array)
			{
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// True when both are null, or have the same length and equal elements at each index.
		/// </summary>
		public static bool ArraysEqual(double[] first, double[] second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			return first.SequenceEqual(second);
		}

		/// <summary>
		/// The elements in brackets, separated by commas: "[a, b]".
		/// </summary>
		public static string FormatArray<T>(T[] array)
		{
			return "[" + string.Join(", ", array.Select(item => item == null ? "null" : item.ToString())) + "]";
		}
	}
}
