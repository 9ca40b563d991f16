/*
 * Holds an ordered list of dependencies for one owner, with the collection's role fixed at
 * construction by a SelectionState value. Lookups scan the list linearly: by reference, by Equals,
 * or by the Source or Target endpoint. The Find methods return null when nothing matches. Only
 * AddChecked adds items, and it requires each item in a role-checked collection to touch the owner
 * on the matching side.
 */
using System;
using System.Collections;
using System.Resources;
using ZalriLio.DependencyViewer.Engine;
namespace Dependencies
{
	public class DependencyCollection : IEnumerable, ICollection
	{
		private const string ErrIncomingTarget = "ERR_INCOMINGTARGET";
		private const string ErrOutgoingSource = "ERR_OUTGOINGSOURCE";
		private const string ErrNullDependency = "ERR_NULLDEPENDENCY";
		private static readonly ResourceManager resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(DependencyCollection));
		private readonly IList items;
		private readonly IDependencyObject owner;
		private readonly SelectionState dependencyType;
		/// <summary>
		/// The parameterless form has no owner and the Deselected role, so AddChecked applies no
		/// endpoint check to its items.
		/// </summary>
		internal DependencyCollection() : this(null, SelectionState.Deselected) {}
		internal DependencyCollection(IDependencyObject owner, SelectionState type)
		{
			this.owner = owner;
			this.dependencyType = type;
			this.items = new ArrayList();
		}
		public IDependencyObject Owner
		{
			get
			{
				return owner;
			}
		}
		public SelectionState DependencyType
		{
			get
			{
				return dependencyType;
			}
		}
		/// <summary>
		/// The role mapping matches the switch in AddChecked: Unchanged requires the owner as
		/// Target, and Selected requires the owner as Source.
		/// </summary>
		public bool IsIncomingCollection
		{
			get
			{
				return this.DependencyType == SelectionState.Unchanged;
			}
		}
		public bool IsOutgoingCollection
		{
			get
			{
				return this.DependencyType == SelectionState.Selected;
			}
		}
		public bool IsUnresolvedCollection
		{
			get
			{
				return this.DependencyType == SelectionState.Deselected;
			}
		}
		public IDependency this[int index]
		{
			get
			{
				return this.items[index] as IDependency;
			}
		}
		public void CopyTo(Array array, int index)
		{
			this.items.CopyTo(array, index);
		}
		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}
		public object SyncRoot
		{
			get
			{
				return this.items.SyncRoot;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return this.items.IsSynchronized;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
		/// <summary>
		/// Compares by reference, so an equal but distinct dependency object is not found here;
		/// ContainsEquivalent compares with Equals instead.
		/// </summary>
		public bool Contains(IDependency dependency)
		{
			foreach (IDependency item in this.items) {
				if (item == dependency) {
					return true;
				}
			}
			return false;
		}
		public IDependency FindMatching(IDependency dependency)
		{
			foreach (IDependency item in this.items) {
				if (item.Equals(dependency)) {
					return item;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the stored instance equal to the argument when there is one, so callers can
		/// share one object per equal dependency; otherwise the argument comes back and is not
		/// added.
		/// </summary>
		public IDependency ResolveExisting(IDependency dependency)
		{
			IDependency existing = this.FindMatching(dependency);
			if (existing != null) {
				return existing;
			}
			return dependency;
		}
		public bool ContainsEquivalent(IDependency dependency)
		{
			return this.FindMatching(dependency) != null;
		}
		public IDependency FindByTarget(IDependencyObject target)
		{
			foreach (IDependency item in this) {
				if (item.Target == target) {
					return item;
				}
			}
			return null;
		}
		public bool ContainsTarget(IDependencyObject target)
		{
			return this.FindByTarget(target) != null;
		}
		public IDependency FindBySource(IDependencyObject source)
		{
			foreach (IDependency item in this) {
				if (item.Source == source) {
					return item;
				}
			}
			return null;
		}
		public bool ContainsSource(IDependencyObject source)
		{
			return this.FindBySource(source) != null;
		}
		internal void AddChecked(IDependency dependency)
		{
			if (dependency == null) {
				throw new ArgumentNullException("dependency", resourceManager.GetString("ERR_NULLDEPENDENCY"));
			}
			// An item already present by reference is ignored before the role check, so adding it
			// again never throws.
			foreach (IDependency item in this.items) {
				if (item == dependency) {
					return;
				}
			}
			// Selected (outgoing) items must have the owner as Source, and Unchanged (incoming)
			// items must have it as Target; Deselected and any other value skip the check.
			switch (this.DependencyType) {
				case SelectionState.Selected:
					if (dependency.Source != this.Owner) {
						throw new ArgumentOutOfRangeException("dependency", resourceManager.GetString("ERR_OUTGOINGSOURCE"));
					}
					break;
				case SelectionState.Unchanged:
					if (dependency.Target != this.Owner) {
						throw new ArgumentOutOfRangeException("dependency", resourceManager.GetString("ERR_INCOMINGTARGET"));
					}
					break;
			}
			this.items.Add(dependency);
		}
		internal void RemoveAt(int index)
		{
			this.items.RemoveAt(index);
		}
		internal void Remove(IDependency dependency)
		{
			this.items.Remove(dependency);
		}
		internal void Clear()
		{
			this.items.Clear();
		}
		/// <summary>
		/// The cast relies on the constructor creating an ArrayList; sorting uses the elements' own
		/// default comparison.
		/// </summary>
		internal void SortItems()
		{
			((ArrayList)this.items).Sort();
		}
	}
}
