using System;
using System.Collections;
using ZalriLio.Profiler.Engine;

internal sealed class ResultsCollection : CollectionBase
{
	/// <summary>
	/// Guid index kept alongside the list. Both must be updated together.
	/// </summary>
	private readonly Hashtable hashByGuid = new Hashtable();
	private Guid activeGuid = Guid.Empty;

	public event EventHandler ResultsChanged;
	public event EventHandler CurrentChanged;

	/// <summary>
	/// Clears and disposes all results
	/// </summary>
	public void ClearAll() 
	{
		if (List.Count > 0)
		{
			// Current is cleared before listeners hear of the clear, so none of them reads a set
			// about to be disposed.
			SetCurrentId(Guid.Empty);
			// notify everyone that we are dying
			OnResultsChanged(new ResultsEventArgs(ResultsChangeKind.All, null));
			foreach (IProfilerResults results in List)
			{
				results.Dispose();
			}
			Clear();
			hashByGuid.Clear();
			GC.Collect();
		}
	}

	/// <summary>
	/// Current Collection Item
	/// </summary>
	public IProfilerResults Current 
	{
		get
		{
			if (activeGuid == Guid.Empty)
				return null;
			return this[activeGuid];
		}
	}

	/// <summary>
	/// Add Method
	/// </summary>
	/// <param name="item">Item being added.</param>
	public void Add(IProfilerResults item) 
	{
		// A set whose Guid is already present is ignored, so adding it twice raises no events.
		if (hashByGuid[item.Guid] != null) 
			return;
		List.Add(item);
		hashByGuid[item.Guid] = item;
		// mark the newly added item as current
		SetCurrentId(item.Guid);
		// notify everyone that we have added an item
		ResultsEventArgs evt = new ResultsEventArgs(ResultsChangeKind.Added, item);
		OnResultsChanged(evt);
	}

	public void SetCurrentId(Guid guid) 
	{
		// CurrentChanged is raised only when the selection actually changes.
		if(activeGuid != guid)
		{
			activeGuid = guid;
			OnCurrentChanged();
		}
	}

	private void OnResultsChanged(EventArgs e)
	{
		if (ResultsChanged != null) 
			ResultsChanged(this, e);
	}

	private void OnCurrentChanged() 
	{
		if(CurrentChanged != null)
			CurrentChanged(this, EventArgs.Empty);
	}

	public void Remove(Guid itemGuid) 
	{
		if (hashByGuid[itemGuid] == null) 
		{
			throw new ArgumentException("Results cannot be removed as not present in collection");
		}
		IProfilerResults toBeRemoved = this[itemGuid];
		// Read before removal, to tell whether the removed set was the selected one.
		Guid currentGuid = Current.Guid;
		int index = InnerList.IndexOf(toBeRemoved);
		InnerList.Remove(this[itemGuid]);
		hashByGuid.Remove(itemGuid);
		ResultsEventArgs evt = new ResultsEventArgs(ResultsChangeKind.Removed, toBeRemoved);
		OnResultsChanged(evt);
		if(InnerList.Count == 0) 
		{
			SetCurrentId(Guid.Empty);
			toBeRemoved.Dispose();
			GC.Collect();
			return;
		}
		// apparently we got rid of the current item, select another one
		if(currentGuid == itemGuid) 
		{
			// If the last item was removed, the new last item is selected. Otherwise the item that
			// moved into its index is selected; removing index 2 of 5 selects what was index 3.
			if(index == Count)
			{
				SetCurrentId(this[index-1].Guid);
			}
			else
			{
				SetCurrentId(this[index].Guid);
			}
		}
		toBeRemoved.Dispose();
		GC.Collect();
	}

	/// <summary>
	/// Indexer
	/// </summary>
	public IProfilerResults this[int index] 
	{
		get 
		{
			return (IProfilerResults) List[index];
		}
	}

	public IProfilerResults this[Guid guid] 
	{
		get 
		{
			return (IProfilerResults) hashByGuid[guid];
		}
	}
}
