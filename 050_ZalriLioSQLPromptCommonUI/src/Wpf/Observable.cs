using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf
{
	/// <summary>
	/// An simple helper class to provide observable properties to a ViewModel.
	/// Any .ctor argument for this class is provided to the Value-member.
	/// </summary>
	/// <example>
	/// var obs = new Observable&lt;string>("demo");
	/// obs.PropertyChanged += () => ...
	/// obs.Value = "abc";
	/// </example>
	public class Observable<T> : INotifyPropertyChanged
	{
		private T _value;

		/// <param name="initialValue">Any value that feels good.</param>
		public Observable(T initialValue = default)
		{
			// This goes through the setter. An initial value equal to default(T) raises nothing,
			// and no handler can be attached at this point anyway.
			Value = initialValue;
		}

		/// <summary>
		/// We kind of facade the _value.
		/// This helps to react on value change events.
		/// </summary>
		public T Value
		{
			get { return _value; }
			set { SetProperty(ref _value, value, nameof(Value)); }
		}

		/// <summary>
		/// We can implicitly cast to value.
		/// </summary>
		public static implicit operator T(Observable<T> m)
		{
			// Throws NullReferenceException when m is null.
			return m.Value;
		}

		/// <summary>
		/// We want to be DataBind-able. PropertyChanged makes it happen.
		/// </summary>
		[SuppressMessage("ReSharper", "PossibleNullReferenceException", Justification = "it's checked")]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Only sets new values, if they're different from the field's value.
		/// Afterwards the property changed event is raised.
		/// </summary>
		private void SetProperty(ref T field, T value, string name)
		{
			// Uses EqualityComparer<T>.Default. For reference types without an Equals override, a
			// different instance with the same contents still counts as a change and raises the
			// event.
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return;
			}

			field = value;
			// Reads the handler into a local once, so the null check and the call see the same
			// delegate.
			var handle = PropertyChanged;
			handle?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
