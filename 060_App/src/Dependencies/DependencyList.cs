/*
 * Wraps the base dependency collection as a list, sending additions through its checked add and
 * passing removals and clearing to the base.
 */
namespace Dependencies
{
	internal class DependencyList : DependencyCollection
	{
		// Constructors
		public DependencyList(IDependencyObject owner, SelectionState type) : base(owner, type)
		{
		}

		public void AddItem(IDependency dependency)
		{
			AddChecked(dependency);
		}

		// Methods
		public void RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		public void Clear()
		{
			base.Clear();
		}
	}
}
