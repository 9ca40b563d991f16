/// <summary>
/// Keeps schema objects in a list plus a hashtable keyed by each object's _1() value. Reorder
/// rebuilds the list in the order that dependencies.OrderedList returns for that table, then
/// appends the objects the ordering did not name, keeping their previous order. It can reverse the
/// whole result, and it re-adds everything through Add so the list and the table stay in step.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal sealed class DependencyOrderedCollection : ZalriLio.DalbeBex.Engine.InternalCollectionBase
{
	/// <summary>
	/// Hashtable.Add throws on a repeated key, so two objects with the same _1() value cannot both
	/// be added. Because Add fills this table first, a rejected duplicate never reaches the list.
	/// </summary>
	private System.Collections.Hashtable duy = new System.Collections.Hashtable();
	internal DependencyOrderedCollection()
	{
	}
	public int Add(SchemaObject schemaObject)
	{
		this.duy.Add(schemaObject._1(), schemaObject);
		return this.InnerList.Add(schemaObject);
	}
	public SchemaObject this[int index]
	{
		get
		{
			return (SchemaObject)this.InnerList[index];
		}
	}
	public void Reorder(ZalriLio.DalbeBex.Engine.Dependencies dependencies)
	{
		this.Reorder(dependencies, false);
	}
	public void Reorder(ZalriLio.DalbeBex.Engine.Dependencies dependencies, bool reverse)
	{
		System.Collections.ArrayList arrayList = dependencies.OrderedList(this.duy);
		System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
		System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// Ordered entries must be boxed ints to match keys here; ids with no object in the
				// table are skipped.
				int num = (int)enumerator.Current;
				SchemaObject schemaObject;
				if ((schemaObject = (SchemaObject)this.duy[num]) != null)
				{
					arrayList2.Add(schemaObject);
					hashtable.Add(schemaObject._1(), schemaObject);
				}
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((disposable = (enumerator as System.IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		System.Collections.IEnumerator enumerator2 = this.InnerList.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				SchemaObject existing = (SchemaObject)enumerator2.Current;
				// The hashtable records objects already placed, so each object appears once in the
				// new order.
				if (!hashtable.ContainsKey(existing._1()))
				{
					arrayList2.Add(existing);
				}
			}
		}
		finally
		{
			System.IDisposable disposable2;
			if ((disposable2 = (enumerator2 as System.IDisposable)) != null)
			{
				disposable2.Dispose();
			}
		}
		this.InnerList.Clear();
		this.duy.Clear();
		// Example: ordered ids give B, A and leftover C gives B, A, C; reverse gives C, A, B.
		if (reverse)
		{
			for (int i = arrayList2.Count - 1; i >= 0; i--)
			{
				this.Add((SchemaObject)arrayList2[i]);
			}
			return;
		}
		foreach (object obj in arrayList2)
		{
			SchemaObject item = (SchemaObject)obj;
			this.Add(item);
		}
	}
}
