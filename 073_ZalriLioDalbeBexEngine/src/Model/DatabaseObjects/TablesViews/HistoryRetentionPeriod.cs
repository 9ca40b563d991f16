using System;

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews
{
    /// <summary>
    /// How long a temporal table keeps its history rows: INFINITE, or a number of DAY, WEEK, MONTH
    /// or YEAR units (sys.tables.history_retention_period and its unit description).
    /// </summary>
    public sealed class HistoryRetentionPeriod : IComparable<HistoryRetentionPeriod>
    {
        public static readonly HistoryRetentionPeriod Infinite = new HistoryRetentionPeriod(-1, "INFINITE");

        public HistoryRetentionPeriod(int period, string unit)
        {
            Period = period;
            Unit = (unit ?? "INFINITE").ToUpperInvariant();
        }

        public int Period { get; }

        public string Unit { get; }

        public bool IsInfinite => Period < 0 || Unit == "INFINITE";

        /// <summary>
        /// Periods in different units are compared in days, a month as 31 days and a year as 366.
        /// </summary>
        public int CompareTo(HistoryRetentionPeriod other)
        {
            return InDays().CompareTo(other.InDays());
        }

        private long InDays()
        {
            if (IsInfinite)
                return long.MaxValue;
            switch (Unit)
            {
                case "WEEK": return Period * 7L;
                case "MONTH": return Period * 31L;
                case "YEAR": return Period * 366L;
                default: return Period;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as HistoryRetentionPeriod;
            return other != null && (IsInfinite ? other.IsInfinite : Period == other.Period && Unit == other.Unit);
        }

        public override int GetHashCode() => IsInfinite ? -1 : Period ^ Unit.GetHashCode();

        public override string ToString() => IsInfinite ? "INFINITE" : Period + " " + Unit;
    }
}
