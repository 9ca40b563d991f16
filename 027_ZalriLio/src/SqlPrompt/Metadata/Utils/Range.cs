/*
 * A mutable pair of integer start and end positions with value equality; no order between the two
 * is enforced.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public class Range : IEquatable<Range>
    {
        public int Start { get; set; }

        public int End { get; set; }

        public Range(int start, int end)
        {
            Start = start;
            End = end;
        }

        public void Shift(int amount)
        {
            // Moves both ends by the same amount, so (2,5) shifted by 3 becomes (5,8), and a
            // negative amount moves it back.
            Start += amount;
            End += amount;
        }

        public bool Equals(Range other)
        {
            if (other == null)
            {
                return false;
            }
            return Start == other.Start && End == other.End;
        }

        public override int GetHashCode()
        {
            // Start times 397 XORed with End; overflow wraps in the default unchecked context.
            return (Start*397) ^ End;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range);
        }

        public override string ToString()
        {
            return $"{Start} .. {End}";
        }
    }
}
