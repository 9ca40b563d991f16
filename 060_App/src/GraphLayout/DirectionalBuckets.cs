/*
 * Holds eight separate object lists, one for each of the four compass directions plus a "distant"
 * variant of each, all created empty together in the constructor. Callers append to a chosen list
 * through its Add method and read that list's Last entry through the matching Peek method. No
 * method here moves items between lists or clears them. ToString reports the eight counts in a
 * fixed order.
 */
using GraphAlgorithms;

namespace GraphLayout;

internal class DirectionalBuckets
{
	public ObjectLinkedList North;

	public ObjectLinkedList NorthDistant;

	public ObjectLinkedList South;

	public ObjectLinkedList SouthDistant;

	public ObjectLinkedList West;

	public ObjectLinkedList WestDistant;

	public ObjectLinkedList East;

	public ObjectLinkedList EastDistant;

	/// <summary>
	/// All eight lists are created here, so the fields are non-null from construction onward unless
	/// a caller reassigns these public fields.
	/// </summary>
	public DirectionalBuckets()
	{
		North = new ObjectLinkedList();
		NorthDistant = new ObjectLinkedList();
		South = new ObjectLinkedList();
		SouthDistant = new ObjectLinkedList();
		West = new ObjectLinkedList();
		WestDistant = new ObjectLinkedList();
		East = new ObjectLinkedList();
		EastDistant = new ObjectLinkedList();
	}

	public virtual void AddNorth(object item)
	{
		North.Add(item);
	}

	public virtual void AddNorthDistant(object item)
	{
		NorthDistant.Add(item);
	}

	public virtual void AddSouth(object item)
	{
		South.Add(item);
	}

	public virtual void AddSouthDistant(object item)
	{
		SouthDistant.Add(item);
	}

	public virtual void AddWest(object item)
	{
		West.Add(item);
	}

	public virtual void AddWestDistant(object item)
	{
		WestDistant.Add(item);
	}

	public virtual void AddEast(object item)
	{
		East.Add(item);
	}

	public virtual void AddEastDistant(object item)
	{
		EastDistant.Add(item);
	}

	/// <summary>
	/// Each Peek method checks Empty first and returns null for an empty list instead of reading
	/// Last, so callers must treat null as "nothing in this bucket".
	/// </summary>
	public virtual object PeekNorth()
	{
		if (!North.Empty)
		{
			return North.Last;
		}
		return null;
	}

	public virtual object PeekNorthDistant()
	{
		if (!NorthDistant.Empty)
		{
			return NorthDistant.Last;
		}
		return null;
	}

	public virtual object PeekSouth()
	{
		if (!South.Empty)
		{
			return South.Last;
		}
		return null;
	}

	public virtual object PeekSouthDistant()
	{
		if (!SouthDistant.Empty)
		{
			return SouthDistant.Last;
		}
		return null;
	}

	public virtual object PeekWest()
	{
		if (!West.Empty)
		{
			return West.Last;
		}
		return null;
	}

	public virtual object PeekWestDistant()
	{
		if (!WestDistant.Empty)
		{
			return WestDistant.Last;
		}
		return null;
	}

	public virtual object PeekEast()
	{
		if (!East.Empty)
		{
			return East.Last;
		}
		return null;
	}

	public virtual object PeekEastDistant()
	{
		if (!EastDistant.Empty)
		{
			return EastDistant.Last;
		}
		return null;
	}

	public override string ToString()
	{
		// With a single north item the result reads
		// [north=1;northDistant=0;south=0;southDistant=0;west=0;westDistant=0;east=0;eastDistant=0].
		return "[north=" + North.Count + ";northDistant=" + NorthDistant.Count + ";south=" + South.Count + ";southDistant=" + SouthDistant.Count + ";west=" + West.Count + ";westDistant=" + WestDistant.Count + ";east=" + East.Count + ";eastDistant=" + EastDistant.Count + "]";
	}
}
