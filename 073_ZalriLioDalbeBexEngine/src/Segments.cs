using System;
using System.Collections.Generic;
using System.Text;

internal static class Segments {
    /// <summary>
    /// Represents a sql lexem with it's start index into the original string.
    /// </summary>
    internal struct Segment {
        /// <summary>
        /// The chained this() call initializes the struct before its auto-properties are assigned;
        /// without it, setting them in the constructor does not compile.
        /// </summary>
        internal Segment(int startIndex, string value, SegmentKind type) : this() {
            StartIndex = startIndex;
            Value = value;
            Type = type;
        }
        internal int StartIndex { get; private set; }
        internal string Value { get; private set; }
        internal SegmentKind Type { get; private set; }
    }

    /// <summary>
    /// A specific list of Segments that can regenerate the original string without
    /// losing any characters.
    /// </summary>
    internal sealed class SegmentList : List<Segment> {
        /// <summary>
        /// Join all the lexems in order to regenerate the original string.
        /// </summary>
        internal string Concatenate() {
            // An empty list yields an empty string.
            StringBuilder sb = new StringBuilder();
            // Values are appended in list order with no separators, so the result matches the
            // original script only if segments are stored in order.
            foreach (Segment lexem in this) {
                sb.Append(lexem.Value);
            }
            return sb.ToString();
        }
    }
}
