/*
 * Event argument types: GenericEventArgs carries one read-only value, and
 * FitPropertyChangeEventArgs carries a property name with its old and new values, either of which
 * may be null.
 */
#region Using directives

using System;

#endregion

namespace ZalriLio.Profiler.Util
{
	public class GenericEventArgs<T> : EventArgs
	{
		private readonly T _value;

		public GenericEventArgs(T value)
		{
			_value = value;
		}

		public T Value
		{
			get { return _value; }
		}
	}

	public class FitPropertyChangeEventArgs : EventArgs
	{
		private readonly string _propertyName;
		private readonly object _oldValue;
		private readonly object _newValue;

		public FitPropertyChangeEventArgs(string propertyName, object oldValue, object newValue)
		{
			// A null name is rejected at construction, so PropertyName is never null.
			if (propertyName == null)
				throw new ArgumentNullException("propertyName");

			_propertyName = propertyName;
			_oldValue = oldValue;
			_newValue = newValue;
		}

		public string PropertyName
		{
			get { return _propertyName; }
		}

		public object OldValue
		{
			get { return _oldValue; }
		}

		public object NewValue
		{
			get { return _newValue; }
		}
	}
}
