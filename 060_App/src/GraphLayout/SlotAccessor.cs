/*
 * Stores per-element property values in slot Index of each owner's Data array, with the owner cast
 * to Link. Setters grow an array that is too short through Resizer.ResizeDataArray, passing the
 * current length and Resizer.NextIndex, and then retry by recursion. The retry relies on the
 * resize making Data longer than Index. Getters return null, false, 0 or 0.0 for a short array
 * without growing it, and they resize only when indexing throws. Label and Index serve ToString,
 * and Marked is a flag set by Mark with no reset here.
 */
using System;
using System.Runtime.CompilerServices;
using GraphAlgorithms;

namespace GraphLayout
{
	internal sealed class SlotAccessor : IMutablePropertyStore
	{
		internal int Index;

		internal string Label;

		internal bool Marked;

		internal NodeIndexPool Resizer;

		/// <summary>
		/// Cached boxed values from 0 to 126 and from 0 to -126. SetInt reuses them so that small
		/// ints do not need a new box each time.
		/// </summary>
		internal static readonly int?[] SmallValues;

		internal static readonly int?[] NegativeValues;

		[SpecialName]
		public bool IsMarked()
		{
			return Marked;
		}

		public void Mark()
		{
			Marked = true;
		}

		static SlotAccessor()
		{
			SmallValues = new int?[127];
			NegativeValues = new int?[127];
			// Index i of SmallValues holds i and index i of NegativeValues holds -i; both loops
			// fill all 127 entries.
			for (int i = SmallValues.Length - 1; i >= 0; i--)
			{
				SmallValues[i] = i;
			}
			for (int i = NegativeValues.Length - 1; i >= 0; i--)
			{
				NegativeValues[i] = -i;
			}
		}

		internal SlotAccessor(int index, string label, NodeIndexPool resizer)
		{
			Index = index;
			Label = label;
			Resizer = resizer;
		}

		public void SetObject(object owner, object value)
		{
			try
			{
				if (((Link)owner).Data.Length > Index)
				{
					((Link)owner).Data[Index] = value;
					return;
				}
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetObject(owner, value);
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetObject(owner, value);
			}
		}

		public object GetValue(object owner)
		{
			try
			{
				return (((Link)owner).Data.Length > Index) ? ((Link)owner).Data[Index] : null;
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				// Unlike the other getters, this path returns null after resizing without reading
				// the slot again.
				return null;
			}
		}

		public void SetBool(object owner, bool value)
		{
			try
			{
				if (((Link)owner).Data.Length > Index)
				{
					((Link)owner).Data[Index] = value;
					return;
				}
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetBool(owner, value);
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetBool(owner, value);
			}
		}

		public bool GetBoolValue(object owner)
		{
			try
			{
				if (((Link)owner).Data.Length > Index)
				{
					object value = ((Link)owner).Data[Index];
					// A stored value must be a bool, since the cast to bool? throws for other
					// types. An empty slot reads as false.
					return (value != null) ? UtilityHelpers.ConvertToBoolean((bool?)value) : false;
				}
				return false;
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				return GetBoolValue(owner);
			}
		}

		public void SetInt(object owner, int value)
		{
			try
			{
				if (((Link)owner).Data.Length > Index)
				{
					// For example, 5 stores SmallValues[5] and -3 stores NegativeValues[3]. 127,
					// -127 and anything beyond them are boxed fresh, because -127 fails the
					// greater-than -127 test.
					if (value >= 0)
					{
						if (value < SmallValues.Length)
						{
							((Link)owner).Data[Index] = SmallValues[value];
						}
						else
						{
							((Link)owner).Data[Index] = value;
						}
					}
					else if (value > -NegativeValues.Length)
					{
						((Link)owner).Data[Index] = NegativeValues[-value];
					}
					else
					{
						((Link)owner).Data[Index] = value;
					}
				}
				else
				{
					Link link = (Link)owner;
					Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
					SetInt(owner, value);
				}
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetInt(owner, value);
			}
		}

		public int GetIntValue(object owner)
		{
			try
			{
				if (((Link)owner).Data.Length <= Index)
				{
					return 0;
				}
				object value = ((Link)owner).Data[Index];
				// The stored value must implement IConvertible or the cast throws. An empty slot
				// reads as 0.
				return (value != null) ? UtilityHelpers.ConvertToInt32((IConvertible)value) : 0;
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				return GetIntValue(owner);
			}
		}

		public void SetDouble(object owner, double value)
		{
			try
			{
				if (((Link)owner).Data.Length > Index)
				{
					((Link)owner).Data[Index] = value;
					return;
				}
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetDouble(owner, value);
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				SetDouble(owner, value);
			}
		}

		public double GetDoubleValue(object owner)
		{
			try
			{
				if (((Link)owner).Data.Length <= Index)
				{
					return 0.0;
				}
				object value = ((Link)owner).Data[Index];
				return (value != null) ? UtilityHelpers.ConvertToDouble((IConvertible)value) : 0.0;
			}
			catch (IndexOutOfRangeException)
			{
				Link link = (Link)owner;
				Resizer.ResizeDataArray(link, link.Data.Length, Resizer.NextIndex);
				return GetDoubleValue(owner);
			}
		}

		public override string ToString()
		{
			// Prints the runtime type name, Label and Index, separated by colons.
			return GetType() + " : " + Label + " : " + Index;
		}
	}
}
