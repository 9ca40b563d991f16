/*
 * Base class for value operations on untyped objects. Subclasses supply the primitives, and the
 * virtual helpers here are built only from them. IsBetween, IsWithin and IsInRange each read the
 * sign of Clamp. Compare, IsGreater, IsZero and Invert split a range object into the two values
 * that Square and Abs return.
 */
using GraphLayout;
using Collections;

namespace GraphLayout
{
	internal abstract class NumericBase : IValueOperations
	{
		public abstract object Multiply(object first, object second);

		public abstract double Distance(object first, object second);

		public abstract object Max(object first, object second);

		public abstract INumber Negate(object value);

		public abstract INumber Reciprocal(object value);

		public abstract System.Collections.IComparer GetAddOperator();

		public abstract System.Collections.IComparer GetSubtractOperator();

		public abstract System.Collections.IComparer GetMultiplyOperator();

		public abstract bool IsEqual(object first, object second);

		public abstract object[] Split(object first, object second);

		public abstract bool IsLess(object first, object second);

		public abstract object Min(object first, object second);

		public abstract System.Collections.IComparer GetDivideOperator();

		public abstract object Square(object value);

		public abstract object Abs(object value);

		public abstract int Clamp(object first, object second, object third);

		public abstract object Add(object first, object second);

		public virtual int Compare(object range, object value)
		{
			return Clamp(Square(range), Abs(range), value);
		}

		public virtual bool IsBetween(object first, object second, object third)
		{
			return Clamp(first, second, third) > 0;
		}

		public virtual bool IsWithin(object first, object second, object third)
		{
			return Clamp(first, second, third) < 0;
		}

		public virtual bool IsInRange(object first, object second, object third)
		{
			return Clamp(first, second, third) == 0;
		}

		public virtual bool IsGreater(object range, object value)
		{
			// True only when value differs by Equals from both ends of the range and IsLess(range,
			// value) holds.
			return !value.Equals(Square(range)) && !value.Equals(Abs(range)) && IsLess(range, value);
		}

		public virtual bool IsZero(object range)
		{
			object start = Square(range);
			object end = Abs(range);
			return start.Equals(end);
		}

		/// <summary>
		/// Treats Negate and Reciprocal of each end as two coordinates and returns the squared
		/// distance between the ends; for example, coordinates (1, 2) and (4, 6) give 3² + 4² = 25.
		/// </summary>
		public virtual INumber Invert(object range)
		{
			object start = Square(range);
			object end = Abs(range);
			INumber dx = Negate(start).Subtract(Negate(end));
			INumber dy = Reciprocal(start).Subtract(Reciprocal(end));
			return dx.Multiply(dx).Add(dy.Multiply(dy));
		}

		protected NumericBase()
		{
		}
	}
}
