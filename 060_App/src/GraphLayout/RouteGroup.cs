/*
 * Abstract base for a group of candidate items. It carries a fixed index, an active flag that
 * starts false, and a priority that subclasses may raise. Its items list is filled by Apply or
 * AssignItems and exposed through Items.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal abstract class RouteGroup
	{
		public const int KindPrimary = 0;

		public const int KindSecondary = 1;

		protected ObjectLinkedList items;

		protected int priority = 0;

		private bool active = false;

		private int index;

		public RouteGroup(int groupIndex)
		{
			index = groupIndex;
			active = false;
		}

		public virtual int Index => index;

		public virtual ObjectLinkedList Items => items;

		public virtual bool Active
		{
			get => active;
			set => active = value;
		}

		internal virtual void AssignItems(ObjectLinkedList list) => items = list;

		public abstract void Apply(LayoutGraph graph);

		public abstract void Reset();
	}
}
