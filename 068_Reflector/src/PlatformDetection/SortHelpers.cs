/*
 * Ordering helpers for sorting items by position: SortKey orders by Line and then by Order,
 * LineComparer orders by Line alone, and OffsetComparer orders Marker instances by Position.
 */
namespace PlatformDetection
{
    using System;
    using System.Collections.Generic;

    internal static class SortHelpers
    {
        private class SortKey : IComparable<SortKey>
        {
            public readonly int Order;
            public readonly int Line;

            public int CompareTo(SortKey other)
            {
                // Any key compares greater than null, so a null entry sorts ahead of real keys.
                if (other == null)
                {
                    return 1;
                }
                if (this.Line < other.Line)
                {
                    return -1;
                }
                if (this.Line > other.Line)
                {
                    return 1;
                }
                if (this.Order < other.Order)
                {
                    return -1;
                }
                if (this.Order > other.Order)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Only Line is compared, so two keys on the same line compare equal whatever their Order
        /// is.
        /// </summary>
        private class LineComparer : IComparer<SortKey>
        {
            public int Compare(SortKey first, SortKey second)
            {
                if (first.Line < second.Line)
                {
                    return -1;
                }
                if (first.Line > second.Line)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Markers compare by Position alone, and equal positions return 0.
        /// </summary>
        private class OffsetComparer : IComparer<Marker>
        {
            public int Compare(Marker first, Marker second)
            {
                if (first.Position < second.Position)
                {
                    return -1;
                }
                if (first.Position > second.Position)
                {
                    return 1;
                }
                return 0;
            }
        }

        private class Marker
        {
            public readonly int Position;
        }
    }
}
