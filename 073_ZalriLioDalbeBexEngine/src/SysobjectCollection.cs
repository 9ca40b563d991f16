internal sealed class SysobjectCollection : ZalriLio.DalbeBex.Engine.SerializableCollection<object>
{
	protected internal override void SerializeItem(object value, ZalriLio.DalbeBex.Engine.NullableBinaryWriter writer)
	{
	}
	
	protected internal override object DeserializeItem(ZalriLio.DalbeBex.Engine.NullableBinaryReader reader)
	{
		return null;
	}
	
	System.Collections.Hashtable idMap = new System.Collections.Hashtable();
	
	internal SysobjectCollection(bool caseSensitive) : base(caseSensitive)
	{
	}
	
	// add both at the end of the scripts collection and to the id map, even if it is already in the scripts collection
	internal void AddItem(BoundObjectHolder u)
	{
		ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable si = u.BoundObject() as ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable;
		if (si != null)
		{
			// Hashtable.Add throws on a repeated SysobjectID, so the same bound object can be
			// added to the id map only once even though the base list accepts it again.
			idMap.Add(si.SysobjectID, u);
		}
		base.Add(u);
	}
	
	// Make sure no duplicates are added
	internal void AddIfMissing(BoundObjectHolder u)
	{
		// Contains goes by the fully qualified name key, so a different holder with the same name
		// is treated as present.
		if (!Contains(u)) AddItem(u);
	}
	
	protected internal override string GetKey(object value)
	{
		return Key((BoundObjectHolder)value);
	}
	
	/// <summary>
	/// The collection key is the bound object's fully qualified name; case handling follows the
	/// flag passed to the base constructor.
	/// </summary>
	private string Key(BoundObjectHolder v)
	{
		return v.BoundObject().FullyQualifiedName;
	}
	
	/// <summary>
	/// Rebuilds the list in the order returned by deps.OrderedList. When dropping, the order is
	/// reversed so dependents come before the objects they rely on.
	/// </summary>
	public void ReloadInDependencyOrder(ZalriLio.DalbeBex.Engine.Dependencies deps, bool dropping)
	{
		System.Collections.ArrayList ordered = deps.OrderedList(idMap);
		System.Collections.ArrayList newlist = new System.Collections.ArrayList();
		
		System.Collections.Hashtable newmap = new System.Collections.Hashtable();
		foreach (int id in ordered)
		{
			BoundObjectHolder w = (BoundObjectHolder)idMap[id];
			// Ids in the ordered list that have no holder in the map are skipped.
			if (w != null)
			{
				newlist.Add(w);
				ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable si = w.BoundObject() as ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable;
				if (si != null) newmap.Add(si.SysobjectID, w);
			}
		}
		
		// Add on any ones that didn't get done
		foreach(BoundObjectHolder dscript in base.Items())
		{
			ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable si = dscript.BoundObject() as ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable;
			if (si == null || !newmap.ContainsKey(si.SysobjectID))
				newlist.Add(dscript);
		}
		
		// Both the list and the id map are emptied before refilling, because AddItem writes to
		// both and Add on the map would throw on ids already present.
		Clear();
		
		idMap.Clear();
		
		// Now put the scripts into the list - this will automatically put them into the right order
		
		if (dropping)
		{
			for (int i = newlist.Count - 1; i >= 0; --i)
			{
				AddItem((BoundObjectHolder)newlist[i]);
			}
		}
		else
		{
			foreach (BoundObjectHolder w in newlist)
			{
				AddItem(w);
			}
		}
	}
}
