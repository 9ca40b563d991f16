/*
 * Base for a navigable item history: derived classes supply the back and forward moves, the
 * current item and validation, while this class owns the events and a validity flag. Derived
 * classes call the protected On methods to raise the change events, and Invalidate to mark the
 * history unusable.
 */
using System;
using Reflector.Application.Util;

namespace Reflector.Application.UserInterface.History
{
	internal abstract class AbstractHistory<T> : IHistory<T>
	{
		public abstract bool CanGoBack { get; }
		public abstract bool CanGoForward { get; }

		public abstract T Back();
		public abstract T Forward();
		public abstract T CurrentItem { get; set; }
		public abstract bool Validate(Predicate<T> validator);

		public event EventHandler Invalidated;

		protected virtual void OnInvalidated()
		{
			EventHelper.FireIndescribablyBoringEvent(this, Invalidated);
		}

		/// <summary>
		/// Starts true; only Invalidate sets it to false, and nothing here sets it back.
		/// </summary>
		private bool m_IsValid = true;
		public bool IsValid
		{
			get { return m_IsValid; }
		}

		protected virtual void Invalidate()
		{
			// Cleared before raising Invalidated so that handlers already see IsValid as false.
			m_IsValid = false;
			OnInvalidated();
		}

		public event EventHandler CanGoBackChanged;

		protected virtual void OnCanGoBackChanged()
		{
			EventHelper.FireIndescribablyBoringEvent(this, CanGoBackChanged);
		}

		public event EventHandler CanGoForwardChanged;

		protected virtual void OnCanGoForwardChanged()
		{
			EventHelper.FireIndescribablyBoringEvent(this, CanGoForwardChanged);
		}

		public event EventHandler<HistoryItemEventArgs<T>> CurrentItemChanged;

		protected virtual void OnCurrentItemChanged(T newCurrentItem, HistoryEventFlags flags)
		{
			// Copied to a local so that a handler removed between the null check and the call
			// cannot cause a null invocation.
			EventHandler<HistoryItemEventArgs<T>> handler = CurrentItemChanged;
			if (handler != null) handler(this, new HistoryItemEventArgs<T>(newCurrentItem, flags));
		}
	}
}
