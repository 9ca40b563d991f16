using System;

namespace ZalriLio.Util
{
	/// <summary>
	/// Describes a change of a named property from an old value to a new value.
	/// </summary>
	public class FitPropertyChangeEventArgs : EventArgs
	{
		/// <summary>
		/// These fields are assigned only in the constructor and have no setters.
		/// </summary>
		private string mPropertyName;
		private object mOldValue;
		private object mNewValue;

		/// <summary>
		/// Initialises a new instance of the <see cref="FitPropertyChangeEventArgs" /> class.
		/// </summary>
		/// <param name="propertyName">The name of the property that changed.</param>
		/// <param name="oldValue">The value before the change.</param>
		/// <param name="newValue">The value after the change.</param>
		/// <exception cref="ArgumentNullException"><paramref name="propertyName"/> is a <c>null</c> reference.</exception>
		public FitPropertyChangeEventArgs(string propertyName, object oldValue, object newValue)
		{
			// Only the name is required; either value may be null and is stored as given.
			if (propertyName == null) throw new ArgumentNullException("propertyName");
			mPropertyName = propertyName;
			mOldValue = oldValue;
			mNewValue = newValue;
		}

		/// <summary>The name of the property that changed.</summary>
		public string PropertyName
		{
			get { return mPropertyName; }
		}

		/// <summary>The value before the change.</summary>
		public object OldValue
		{
			get { return mOldValue; }
		}

		/// <summary>The value after the change.</summary>
		public object NewValue
		{
			get { return mNewValue; }
		}
	}
}
