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
		public static void smethod_93(object[] array, IComparer comparer)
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
		public static void smethod_78(object[] array)
		{
			smethod_93(array, null);
		}
	}
}
