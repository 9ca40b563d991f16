/*
 * Builds non-generic IComparer objects that order edges or vertices by values read through an
 * ITypedAccessor. Each factory method wraps the given accessor in a new comparer that holds
 * nothing else. The source and target comparers cast both arguments to Edge and compare the values
 * of those endpoints. The edge comparers pass the arguments straight to the accessor, and the key
 * and natural comparers defer to IComparable.CompareTo. Integer keys are compared by subtraction,
 * double keys by the sign of their difference.
 */
using GraphAlgorithms;
using System;
using System.Collections;
namespace Algorithms
{
	internal class ComparerFactory
	{
		public static IComparer ForSourceIndex(ITypedAccessor accessor)
		{
			return new SourceIndexComparer(accessor);
		}
		public static IComparer ForTargetIndex(ITypedAccessor accessor)
		{
			return new TargetIndexComparer(accessor);
		}
		public static IComparer ForSourceWeight(ITypedAccessor accessor)
		{
			return new SourceWeightComparer(accessor);
		}
		public static IComparer ForTargetWeight(ITypedAccessor accessor)
		{
			return new TargetWeightComparer(accessor);
		}
		public static IComparer ForEdgeIndex(ITypedAccessor accessor)
		{
			return new EdgeIndexComparer(accessor);
		}
		public static IComparer ForEdgeWeight(ITypedAccessor accessor)
		{
			return new EdgeWeightComparer(accessor);
		}
		public static IComparer Natural()
		{
			return new NaturalComparer();
		}
		public static IComparer ForVertexKey(ITypedAccessor accessor)
		{
			return new VertexKeyComparer(accessor);
		}
        private sealed class NaturalComparer : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                // x must implement IComparable or the cast throws InvalidCastException; a null x
                // casts to null and the call then throws NullReferenceException.
                return ((IComparable)x).CompareTo(y);
            }
        }
        private class SourceIndexComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public SourceIndexComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                Vertex first = ((Edge)x).Source;
                Vertex second = ((Edge)y).Source;
                // The sign of the difference is the result: source values 3 and 7 give -4, so the
                // first edge sorts before the second.
                return this.accessor.GetIntValue(first) - this.accessor.GetIntValue(second);
            }
        }
        private class TargetIndexComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public TargetIndexComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                Vertex first = ((Edge)x).Target;
                Vertex second = ((Edge)y).Target;
                return this.accessor.GetIntValue(first) - this.accessor.GetIntValue(second);
            }
        }
        private class SourceWeightComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public SourceWeightComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                Vertex first = ((Edge)x).Source;
                Vertex second = ((Edge)y).Source;
                // The difference is mapped to its sign instead of being cast to int, so weights
                // 0.25 and 0.5 give -1 rather than truncating to 0.
                double num = this.accessor.GetDoubleValue(first) - this.accessor.GetDoubleValue(second);
                if (num > 0.0)
                {
                    return 1;
                }
                if (num < 0.0)
                {
                    return -1;
                }
                // A NaN on either side fails both tests and lands here, so such an edge compares
                // equal to everything.
                return 0;
            }
        }
        private class TargetWeightComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public TargetWeightComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                Vertex first = ((Edge)x).Target;
                Vertex second = ((Edge)y).Target;
                // Same sign mapping as the source comparer, applied to the weights of the target
                // vertices.
                double num = this.accessor.GetDoubleValue(first) - this.accessor.GetDoubleValue(second);
                if (num > 0.0)
                {
                    return 1;
                }
                if (num < 0.0)
                {
                    return -1;
                }
                return 0;
            }
        }
        private class EdgeWeightComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public EdgeWeightComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                // Unlike the endpoint comparers, the accessor reads the two arguments themselves,
                // so they need not be edges if the accessor accepts them.
                double num = this.accessor.GetDoubleValue(x) - this.accessor.GetDoubleValue(y);
                if (num > 0.0)
                {
                    return 1;
                }
                if (num < 0.0)
                {
                    return -1;
                }
                return 0;
            }
        }
        private class EdgeIndexComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public EdgeIndexComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                // Indices are read from the arguments themselves, with the same subtraction as the
                // endpoint index comparers above.
                return this.accessor.GetIntValue(x) - this.accessor.GetIntValue(y);
            }
        }
        private class VertexKeyComparer : IComparer
        {
            internal ITypedAccessor accessor;

            public VertexKeyComparer(ITypedAccessor accessor)
            {
                this.accessor = accessor;
            }
            int IComparer.Compare(object x, object y)
            {
                // Both accessor values must implement IComparable or the cast throws
                // InvalidCastException; the first value's CompareTo decides the order.
                IComparable comparable = (IComparable)this.accessor.GetValue(x);
                IComparable obj = (IComparable)this.accessor.GetValue(y);
                return comparable.CompareTo(obj);
            }
        }
	}
}
