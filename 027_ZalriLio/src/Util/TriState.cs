using System;

namespace ZalriLio.Util
{
	/// <summary>
	/// Represents a value that may be <see cref="F:TriState.False"/>,
	/// <see cref="F:TriState.Unknown"/> or <see cref="F:TriState.True"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// It is easy to convert <c>true</c> &amp; <c>false</c> to <see cref="F:TriState.True"/> &amp; <see
	/// cref="F:TriState.False"/> because there is an implicit conversion operator defined on this type for
	/// all <c>bool</c> values.
	/// Converting back is not possible for <see cref="F:TriState.Unknown"/>,
	/// however there is a property <see cref="P:TriState.AsBool"/> that will
	/// convert to a nullable bool.
	/// </para>
	/// </remarks>
	public struct TriState
	{
		/// <summary>
		/// The ordering False &lt; Unknown &lt; True is what lets &amp; and | use Min and Max.
		/// default(TriState) has value 0, which is Unknown.
		/// </summary>
		public static readonly TriState False = new TriState(-1);
		public static readonly TriState Unknown = new TriState(0);
		public static readonly TriState True = new TriState(1);

		/// <summary>
		/// Only -1, 0 and 1 are ever stored: the constructor is private and every operator maps
		/// those three onto themselves.
		/// </summary>
		private sbyte value;

		private TriState(sbyte value)
		{
			this.value = value;
		}

		/// <summary>
		/// Implicit cast from bool to TriState
		/// </summary>
		/// <param name="value">The bool value that is to be converted.</param>
		/// <returns>A TriState value that represents bool represented by <paramref name="value"/>.</returns>
		public static implicit operator TriState(bool value)
		{
			return (value ? True : False);
		}

		/// <summary>
		/// Determines whether two <c>TriState</c> values represent the same value.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>
		/// <c>true</c>
		/// if <paramref name="x"/> and <paramref name="y"/>
		/// represent the same <c>TriState</c> value, <c>false</c> otherwise.
		/// </returns>
		public static bool operator ==(TriState x, TriState y)
		{
			return x.value == y.value;
		}

		/// <summary>
		/// Determines whether two <c>TriState</c> values differ in value.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>
		/// <c>true</c>
		/// if <paramref name="x"/> and <paramref name="y"/>
		/// represent different <c>TriState</c> values, <c>false</c> otherwise.
		/// </returns>
		public static bool operator !=(TriState x, TriState y)
		{
			return x.value != y.value;
		}

		/// <summary>
		/// Indicates whether this <c>TriState</c> instance represents the same value
		/// as a specified <c>Object</c>.
		/// </summary>
		/// <param name="obj">Another object to compare.</param>
		/// <returns>
		/// This instance is equal to <paramref name="obj"/> if it is a
		/// <c>TriState</c> and it represents the same boolean value.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TriState)) return false;
			return value == ((TriState)obj).value;
		}

		/// <summary>
		/// Returns the same hash code as the base, integer, value that represents this tristate.
		/// </summary>
		/// <returns>
		/// The hash code for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			// Hash codes are -1, 0 and 1, matching == and Equals, which compare the same field.
			return value;
		}

		/// <summary>
		/// Converts this instance of <c>TriState</c> to its equivalent string
		/// representation.
		/// </summary>
		/// <returns>
		/// The string values are: <c>True</c>, <c>False</c> or <c>Unknown</c>.
		/// </returns>
		public override string ToString()
		{
			if (IsTrue)
				return "True";
			else if (IsFalse)
				return "False";
			else
				return "Unknown";
		}

		/// <summary>
		/// Converts the supplied string to a <c>TriState</c>, ignoring case.
		/// </summary>
		/// <param name="value">A string containing the name or value to convert.</param>
		/// <returns>A value that represents the specified <paramref name="value"/>, else <c>TriState.Unknown</c>.</returns>
		public static TriState Parse(string value)
		{
			// Null, empty or any other text gives Unknown rather than throwing, and so does
			// "Unknown". ToString output parses back to the same value.
			if (string.Equals(value, "True", StringComparison.InvariantCultureIgnoreCase))
				return TriState.True;
			else if (string.Equals(value, "False", StringComparison.InvariantCultureIgnoreCase))
				return TriState.False;
			else
				return TriState.Unknown;
		}

		/// <summary>
		/// Converts a <c>TriState</c> value to a nullable bool.
		/// </summary>
		/// <value>
		/// <c>true</c>, <c>false</c> or <c>null</c> if the value is either
		/// <c><see cref="F:TriState.True"/></c>,
		/// <c><see cref="F:TriState.False"/></c> or
		/// <c><see cref="F:TriState.Unknown"/></c>, respectively.
		/// </value>
		public bool? AsBool
		{
			get
			{
				if (IsTrue)
					return true;
				else if (IsFalse)
					return false;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is <c>True</c>
		/// or <c>False</c>, as opposed to simply <c>Unknown</c>.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is either <c>True</c> or <c>False</c>; otherwise, <c>false</c>.
		/// </value>
		public bool IsKnown
		{
			get { return value != 0; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is <c>True</c>.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is <c>True</c>, or <c>false</c> otherwise.
		/// </value>
		public bool IsTrue
		{
			get { return value > 0; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is <c>False</c>.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is <c>False</c>, or <c>false</c> otherwise.
		/// </value>
		public bool IsFalse
		{
			get { return value < 0; }
		}

		/// <summary>
		/// Logically AND two <c>TriState</c> values together.
		/// </summary>
		/// <param name="x">Left value.</param>
		/// <param name="y">Right value.</param>
		/// <returns>The logical AND of the two supplied <c>TriState</c> values.</returns>
		/// <remarks>
		/// AND values as follows: F &amp; x = F; U &amp; F = F; U &amp; U = U; U &amp; T = U; T &amp; T = T.
		/// </remarks>
		public static TriState operator &(TriState x, TriState y)
		{
			// Kleene AND via Min: U & F = min(0, -1) = -1 = F, and U & T = min(0, 1) = 0 = U.
			return new TriState(Math.Min(x.value, y.value));
		}

		/// <summary>
		/// Logically OR two <c>TriState</c> values together.
		/// </summary>
		/// <param name="x">Left value.</param>
		/// <param name="y">Right value.</param>
		/// <returns>The logical OR of the two supplied <c>TriState</c> values.</returns>
		/// <remarks>
		/// OR values as follows: F | F = F; U | F = U; U | U = U; U | T = T; T | x = T.
		/// </remarks>
		public static TriState operator |(TriState x, TriState y)
		{
			// Kleene OR via Max: U | F = max(0, -1) = 0 = U, and U | T = max(0, 1) = 1 = T.
			return new TriState(Math.Max(x.value, y.value));
		}

		/// <summary>
		/// Logically XOR two <c>TriState</c> values together.
		/// </summary>
		/// <param name="x">Left value.</param>
		/// <param name="y">Right value.</param>
		/// <returns>The logical XOR of the two supplied <c>TriState</c> values.</returns>
		/// <remarks>
		/// XOR values as follows: U ^ x = U; F ^ F = F; F ^ T = T; T ^ T = F.
		/// </remarks>
		public static TriState operator ^(TriState x, TriState y)
		{
			// Negated product: any Unknown gives 0, equal values give -(1) = F, and T ^ F = -(1 *
			// -1) = 1 = T. The product stays within -1 to 1, so the sbyte cast cannot overflow.
			return new TriState((sbyte)-(x.value * y.value));
		}

		/// <summary>
		/// Logically inverts a <c>TriState</c> value.
		/// </summary>
		/// <param name="x">Value to invert.</param>
		/// <returns>The logical NOT of the supplied <c>TriState</c>.</returns>
		/// <remarks>
		/// NOT values as follows: !U = U; !F = T; !T = F.
		/// </remarks>
		public static TriState operator !(TriState x)
		{
			// Negation swaps T and F and leaves Unknown at 0.
			return new TriState((sbyte)-x.value);
		}

		/// <summary>
		/// With operator false and &amp;, this makes &amp;&amp; work: x &amp;&amp; y is evaluated
		/// as false(x) ? x : x &amp; y. In if (x), Unknown is not true, so the else branch runs.
		/// </summary>
		public static bool operator true(TriState x)
		{
			return x.IsTrue;
		}

		/// <summary>
		/// Unknown is not false either, so Unknown &amp;&amp; y and Unknown || y both evaluate y.
		/// </summary>
		public static bool operator false(TriState x)
		{
			return x.IsFalse;
		}
	}
}
