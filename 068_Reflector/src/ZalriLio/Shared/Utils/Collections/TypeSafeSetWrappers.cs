#region
using System;
using System.Collections.Generic;

#endregion

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// A strongly typed tagged set to use as a key in a dictionary.
	/// </summary>
	/// <typeparam name="TLeft">The type of the left element of the set.</typeparam>
	/// <typeparam name="TRight">The type of the right element of the set.</typeparam>
	[Serializable]
	public struct Pair<TLeft, TRight> : IEquatable<Pair<TLeft, TRight>>
	{
		readonly TLeft _left;
		readonly TRight _right;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pair&lt;TLeft,TRight&gt;"/> struct.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		public Pair(TLeft left, TRight right)
		{
			_left = left;
			_right = right;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Pair&lt;TLeft,TRight&gt;"/> struct.
		/// </summary>
		/// <param name="keyValuePair">The <see cref="KeyValuePair&lt;TLeft,TRight&gt;"/> to convert to a <see cref="Pair&lt;TLeft,TRight&gt;"/>.</param>
		public Pair(KeyValuePair<TLeft, TRight> keyValuePair)
		{
			_left = keyValuePair.Key;
			_right = keyValuePair.Value;
		}

		/// <summary>
		/// Determines whether the specified <see cref="Pair&lt;TLeft,TRight&gt;"/> is equal to the current <see cref="Pair&lt;TLeft,TRight&gt;"/>.
		/// </summary>
		/// <param name="other">The <see cref="Pair&lt;TLeft,TRight&gt;"/> to compare with the current <see cref="Pair&lt;TLeft,TRight&gt;"/>.</param>
		/// <returns>
		/// true if the specified <see cref="Pair&lt;TLeft,TRight&gt;"/> is equal to the current
		/// <see cref="Pair&lt;TLeft,TRight&gt;"/>; otherwise, false.
		/// </returns>
		public bool Equals(Pair<TLeft, TRight> other)
		{
			// Compares each field with its type's default equality comparer, so nulls and value
			// types work without boxing and a Pair can serve as a dictionary key.
			if (!(EqualityComparer<TLeft>.Default.Equals(_left, other.Left)))
				return false;

			if (!(EqualityComparer<TRight>.Default.Equals(_right, other._right)))
				return false;

			// If we've got down here, everything's fine...
			return true;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> and the current <see cref="Pair&lt;TLeft,TRight&gt;"/> are of the same type and represent the same value.
		/// </summary>
		/// <param name="obj">Another <see cref="Pair&lt;TLeft,TRight&gt;"/>, to compare with this instance.</param>
		/// <returns>
		/// true if <paramref name="obj"/> is a <see cref="Pair&lt;TLeft,TRight&gt;"/> and its value is the same as this instance; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Any other type, including a Pair with different type arguments, is never equal.
			if (obj is Pair<TLeft, TRight>)
				return Equals((Pair<TLeft, TRight>)obj);

			return false;
		}

		/// <summary>
		/// Returns a hash code for the current <see cref="Pair&lt;TLeft,TRight&gt;"/>.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// A null field counts as hash 0, so a pair holding null can still be hashed.
			int leftHash = _left == null ? 0 : _left.GetHashCode();
			int rightHash = _right == null ? 0 : _right.GetHashCode();

			// The different multipliers make the hash depend on order: with left hash 1 and right
			// hash 2 the result is -77, while swapping them gives -41. Overflow wraps instead of
			// throwing.
			return unchecked(-7 * leftHash ^ 37 * rightHash);
		}

		/// <summary>
		/// Gets the left value.
		/// </summary>
		/// <value>The left.</value>
		public TLeft Left { get { return _left; } }

		/// <summary>
		/// Gets the right value.
		/// </summary>
		/// <value>The right.</value>
		public TRight Right { get { return _right; } }

		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <returns>The current value in the format "left:right"</returns>
		public override string ToString()
		{
			return String.Format("{0}:{1}", _left, _right);
		}
	}

	/// <summary>
	/// A strongly typed tagged set to use as a key in a dictionary.
	/// </summary>
	/// <typeparam name="TLeft">The type of the left element of the set.</typeparam>
	/// <typeparam name="TMiddle">The type of the middle element of the set.</typeparam>
	/// <typeparam name="TRight">The type of the right element of the set.</typeparam>
	[Serializable]
	public struct Triple<TLeft, TMiddle, TRight> : IEquatable<Triple<TLeft, TMiddle, TRight>>
	{
		readonly TLeft _left;
		readonly TMiddle _middle;
		readonly TRight _right;

		/// <summary>
		/// Initializes a new instance of the <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> struct.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="middle">The middle.</param>
		/// <param name="right">The right.</param>
		public Triple(TLeft left, TMiddle middle, TRight right)
		{
			_left = left;
			_middle = middle;
			_right = right;
		}

		/// <summary>
		/// Determines whether the specified <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> is equal to the current <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/>.
		/// </summary>
		/// <param name="other">The <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> to compare with the current <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/>.</param>
		/// <returns>
		/// true if the specified <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> is equal to the current
		/// <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/>; otherwise, false.
		/// </returns>
		public bool Equals(Triple<TLeft, TMiddle, TRight> other)
		{
			// Fields are compared in order, and the comparison stops at the first one that
			// differs.
			if (!EqualityComparer<TLeft>.Default.Equals(_left, other.Left))
				return false;

			if (!EqualityComparer<TMiddle>.Default.Equals(_middle, other.GetMiddle()))
				return false;

			if (!EqualityComparer<TRight>.Default.Equals(_right, other._right))
				return false;

			// If we've got down here, everything's fine...
			return true;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> and the current <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> are of the same type and represent the same value.
		/// </summary>
		/// <param name="obj">Another <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/>, to compare with this instance.</param>
		/// <returns>
		/// true if <paramref name="obj"/> is a <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/> and its value is the same as this instance; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is Triple<TLeft, TMiddle, TRight>)
				return Equals((Triple<TLeft, TMiddle, TRight>) obj);

			return false;
		}

		/// <summary>
		/// Returns a hash code for the current <see cref="Triple&lt;TLeft,TMiddle,TRight&gt;"/>.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// A null field counts as hash 0, as it does in Pair.
			int leftHash = _left == null ? 0 : _left.GetHashCode();
			int middleHash = _middle == null ? 0 : _middle.GetHashCode();
			int rightHash = _right == null ? 0 : _right.GetHashCode();

			// The three different multipliers keep the fields from cancelling each other out. With
			// hashes 1, 2 and 3 the result is 17 ^ 26 ^ -69 = -80. Overflow wraps.
			return unchecked(17 * leftHash ^ 13 * middleHash ^ -23 * rightHash);
		}

		/// <summary>
		/// Gets the left value.
		/// </summary>
		/// <value>The left.</value>
		public TLeft Left
		{
			get { return _left; }
		}

		/// <summary>
		/// Gets the middle value.
		/// </summary>
		/// <returns>The middle.</returns>
		public TMiddle GetMiddle()
		{
			return _middle;
		}

		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <returns>The current value in the format "left:middle:right".</returns>
		public override string ToString()
		{
			// Null fields format as empty text, so "a::c" has a null middle.
			return String.Format("{0}:{1}:{2}", _left, _middle, _right);
		}
	}
}
