namespace zaldaNia.yFiles.Algorithms.Util
{
	using System;
	using System.Text;
	
	/// <summary>
	/// An aggregate of two objects.
	/// </summary>
	/// <remarks>
	/// Most common use is to represent a pair of nodes for an edge.
	/// </remarks>
	[Serializable()]
	public sealed class Tuple
	{	
		/// <summary> Creates a new tuple. </summary>
		public Tuple(Object o1, Object o2) {
			this.o1 = o1;
			this.o2 = o2;
		}
		
		/// <summary> Test whether two tuples are equal. </summary>
		public sealed override bool Equals(Object o) {
			// Fast path for the same reference. The field checks below would also return true.
			if (o == this) return true;
			
			if (o is Tuple) {
				Tuple tuple = (Tuple) o;
				// The comparison is order sensitive: (a,b) equals (b,a) only if a equals b. Nested
				// tuples compare recursively through these Equals calls.
				if (o1==null ? tuple.o1!=null : !o1.Equals(tuple.o1)) return false;
				if (o2==null ? tuple.o2!=null : !o2.Equals(tuple.o2)) return false;
				return true;
			}
			return false;
		}
	
		/// <summary> Returns a hash code value for this tuple. </summary>
		public sealed override int GetHashCode() 
		{
			// Each branch agrees with Equals: tuples that are equal get the same hash. Both fields
			// null give the fixed value 666.
			if (o1!=null)
				if (o2!=null)
					return o1.GetHashCode() ^ (int) ((uint) o2.GetHashCode() >> 1); // unsigned right shift
				else
					return o1.GetHashCode();
			else
				if (o2!=null)
					return (int) ((uint) o2.GetHashCode() >> 1); //unsigned right shift
				else
					return 666;
		}
		
		/// <summary> Convert contents to string. </summary>
		/// <returns> the contents of the tuple in the form [o1:o2]
		/// </returns>
		public override System.String ToString() 
		{
			System.Text.StringBuilder buffy = new System.Text.StringBuilder(50);
			buffy.Append('[');
			// StringBuilder appends nothing for null, so a null field shows as empty, as in [:x].
			buffy.Append(o1);
			buffy.Append(':');
			buffy.Append(o2);
			buffy.Append(']');
			
			return buffy.ToString();
		}
		
		/// <summary>
		/// the first element of this tuple
		/// </summary>
		public readonly Object o1;
		/// <summary>
		/// the second element of this tuple
		/// </summary>
		public readonly Object o2;
		#region OOC extra code
		/// <summary>
		/// Factory method for creating a new Tuple.
		/// </summary>
		/// <param name="object1">value for o1</param>
		/// <param name="object2">value for o2</param>
		/// <returns>a new tuple</returns>
		public static System.Object Of(System.Object object1, System.Object object2)
		    {
		        return (new Tuple(object1, object2));
		    }
		
		/// <summary>
		/// Convencience factory method for creating a new triple as a nested tuple of (1,(2,3)).
		/// </summary>
		/// <param name="object1">value for o1</param>
		/// <param name="object2">value for o2.o1</param>
		/// <param name="object3">value for o2.o2</param>
		/// <returns>a nested tuple representing the triple (1,2,3)</returns>
		public static object Of(object object1, object object2, object object3)
		{
			// The result is right-nested: Of(1,2,3) equals Of(1, Of(2,3)) but not Of(Of(1,2),3).
			return Tuple.Of(object1, Tuple.Of(object2, object3));
		}

		/// <summary>
		/// Convencience factory method for creating a new quadruple as a nested tuple of (1,(2,(3,4))).
		/// </summary>
		/// <param name="object1">value for o1</param>
		/// <param name="object2">value for o2.o1</param>
		/// <param name="object3">value for o2.o2.o1</param>
		/// <param name="object4">value for o2.o2.o2</param>
		/// <returns>a nested tuple representing the quadruple (1,2,3,4)</returns>
		public static object Of(object object1, object object2, object object3, object object4)
		{
			return Tuple.Of(object1, Tuple.Of(object2, Tuple.Of(object3, object4)));
		}

		/// <summary>
		/// Convencience factory method for creating a new quintuple as a nested tuple of (1,(2,(3,(4,5)))).
		/// </summary>
		/// <param name="object1">value for o1</param>
		/// <param name="object2">value for o2.o1</param>
		/// <param name="object3">value for o2.o2.o1</param>
		/// <param name="object4">value for o2.o2.o2.o1</param>
		/// <param name="object5">value for o2.o2.o2.o2</param>
		/// <returns>a nested tuple representing the quintuple (1,2,3,4,5)</returns>
		public static object Of(object object1, object object2, object object3, object object4, object object5)
		{
			return Tuple.Of(object1, Tuple.Of(object2, Tuple.Of(object3, Tuple.Of(object4, object5))));
		}

		#endregion
	}
}
