/*
 * Stores one offset value with an id; merging two rules keeps the larger offset.
 */
using System;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    class OffsetRule : ISingletonAlignment<OffsetRule>, IAlignmentWithId
    {
        public int Id { get; }
        public int Offset { get; }

        public OffsetRule()
        {
            Id = IdProvider.Next();
        }

        public OffsetRule(int offset)
            : this()
        {
            Offset = offset;
        }

        /// <summary>
        /// Returns a new rule with a fresh id, for example 4 combined with 2 gives 4. A null other
        /// keeps this instance.
        /// </summary>
        public OffsetRule CombineWith(OffsetRule other)
        {
            if(other == null)
                return this;

            return new OffsetRule(Math.Max(Offset, other.Offset));
        }

        public override string ToString()
        {
            return Offset.ToString();
        }
    }
}
