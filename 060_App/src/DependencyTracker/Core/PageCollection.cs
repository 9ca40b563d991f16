using System.Collections;
using System.Windows.Forms;

namespace DependencyTracker.Core;

/// <summary>
/// Page list that keeps the pane's Controls and selection in step with its contents.
/// </summary>
internal class PageCollection : CollectionBase
{
	private readonly MultiPane parent;

	internal MultiPane Parent => parent;

	public MultiPanePage this[int index]
	{
		get
		{
			return (MultiPanePage)base.List[index];
		}
		set
		{
			base.List[index] = value;
		}
	}

	public PageCollection(MultiPane parent)
	{
		this.parent = parent;
	}

	/// <summary>
	/// The page is also made a child control, without adding it twice.
	/// </summary>
	public int Add(MultiPanePage value)
	{
		int result = base.List.Add(value);
		if (!Parent.Controls.Contains(value))
		{
			Parent.Controls.Add(value);
		}
		return result;
	}

	public void AddRange(MultiPanePage[] pages)
	{
		foreach (MultiPanePage page in pages)
		{
			Add(page);
		}
	}

	public int IndexOf(MultiPanePage page)
	{
		return base.List.IndexOf(page);
	}

	/// <summary>
	/// Unlike Add, this does not add the page to the pane's controls.
	/// </summary>
	public void Insert(int index, MultiPanePage page)
	{
		base.List.Insert(index, page);
	}

	public void Remove(MultiPanePage page)
	{
		base.List.Remove(page);
		if (Parent.Controls.Contains(page))
		{
			Parent.Controls.Remove(page);
		}
	}

	public bool Contains(MultiPanePage page)
	{
		return base.List.Contains(page);
	}

	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete(index, value);
		// Each inserted page becomes the shown one.
		Parent.SelectedIndex = index;
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		base.OnRemoveComplete(index, value);
		// When the shown page is removed, the page now at that index is shown, or else the new
		// last one. Removing the only page gives -1.
		if (Parent.SelectedIndex == index)
		{
			if (index < base.InnerList.Count)
			{
				Parent.SelectedIndex = index;
				return;
			}
			Parent.SelectedIndex = base.InnerList.Count - 1;
		}
	}
}
