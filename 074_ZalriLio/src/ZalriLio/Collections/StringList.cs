using System;
using System.Collections;

namespace ZalriLio.Collections
{
	/// <summary>
	/// A drop in replacement for ArrayList that adds options for case sensitive
	/// searching while maintaining the same performance as ArrayList.
	/// </summary>
	public class StringList : ArrayList
	{
		bool caseSensitive;

		public StringList() : this(true) {}
		
		public StringList( bool caseSensitive )
		{
			this.caseSensitive = caseSensitive;
		}

		/// <summary>
		/// Returns if this list is case sensitive in its string sorting algorithms.
		/// </summary>
		public bool CaseSensitive 
		{	
			get
			{
				return this.caseSensitive;
			}
		}
		
		public override int IndexOf(Object item)
		{
			return(this.IndexOf(item,0));
		}
		
		public override int IndexOf(Object item, int startIndex)
		{
			return(IndexOf(item,startIndex,this.Count - startIndex));
		}
		
		public override int IndexOf(Object item, int startIndex, int count)
		{
			// Non-string items become null, and String.Compare treats two nulls as equal, so such
			// an item matches any null or non-string element.
			string target = item as string;
		
			// Elements from startIndex up to, but not including, startIndex plus count are
			// checked.
			for(int i = startIndex; i < startIndex + count; i++)
			{
				string candidate = this[i] as string;
				
				if ( String.Compare( target, candidate , !this.caseSensitive ) == 0 ) 
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Uses this list's case rule rather than the base class's equality.
		/// </summary>
		public override bool Contains(Object item)
		{
			return (IndexOf(item) != -1);
		}

		public override int BinarySearch(object item) 
		{
			// The list has to be sorted with the same case rule, or the result is undefined.
			if ( this.caseSensitive ) 
			{
				return(base.BinarySearch(item));
			} 
			else 
			{
				return this.BinarySearch(item,new CaseInsensitiveComparer());
			}
		}

		public override object Clone() 
		{
			StringList clone = new StringList();
			// The new list keeps the case rule; elements are shared, not copied.
			clone.caseSensitive = this.caseSensitive;
			clone.AddRange(this);

			return clone;
		}
	}
}
