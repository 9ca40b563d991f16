namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;

    /// <summary>
    /// The condition that includes every object: the filter of an object type that has no
    /// condition of its own. There is one instance, <see cref="Value"/>.
    /// </summary>
    public sealed class True<T> : IFilterCondition<T>, IEquatable<IFilterCondition<T>>
    {
        public static readonly True<T> Value = new True<T>();

        private True()
        {
        }

        public bool? ObjectIncluded(T objectIn1, T objectIn2)
        {
            return true;
        }

        public IFilterCondition<T> Clone(bool caseSensitive)
        {
            return this;
        }

        public bool Equals(IFilterCondition<T> other)
        {
            return other is True<T>;
        }

        public override bool Equals(object obj)
        {
            return obj is True<T>;
        }

        public override int GetHashCode()
        {
            return typeof(True<T>).GetHashCode();
        }

        public override string ToString()
        {
            return "TRUE";
        }
    }
}
