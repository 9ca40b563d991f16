using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// One row of a full outer join: the source item and the target item, either of which may be
    /// null. Two pairs are equal when both sides are equal, so Union drops the pairs that the
    /// two left joins both produce.
    /// </summary>
    public sealed class UnionPair<TSource, TTarget>
    {
        public readonly TSource source;
        public readonly TTarget target;

        public UnionPair(TSource source, TTarget target)
        {
            this.source = source;
            this.target = target;
        }

        public override bool Equals(object obj)
        {
            var other = obj as UnionPair<TSource, TTarget>;
            return other != null
                   && EqualityComparer<TSource>.Default.Equals(source, other.source)
                   && EqualityComparer<TTarget>.Default.Equals(target, other.target);
        }

        public override int GetHashCode()
        {
            return (EqualityComparer<TSource>.Default.GetHashCode(source) * 397) ^ EqualityComparer<TTarget>.Default.GetHashCode(target);
        }
    }
}
