/*
 * Represents a date relative to the current time as a DATEADD-style datepart and count. DateAdd
 * maps datepart names and abbreviations to DateTime arithmetic, AddOffset shifts the count, and
 * LowerLimit and UpperLimit turn the offset into Literal dates read from DateTime.Now at each
 * call.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class GetDateOffset : Atom
    {
        public GetDateOffset() : this(null, 0) {}

        public GetDateOffset(string datepart, long number) {
            Datepart = datepart;
            Number = number;
        }

        public string Datepart { get; set; }
        public long Number { get; set; }

        /// <summary>
        /// An unknown or null datepart leaves the date unchanged; year, quarter and month cast the
        /// count to int first, e.g. ("qq", 2, d) adds six months.
        /// </summary>
        public static DateTime DateAdd(string datepart, long number, DateTime date) {
            if (datepart == "year" || datepart == "yy" || datepart == "yyyy") {
                date = date.AddYears((int) number);
            } else if (datepart == "quarter" || datepart == "qq" || datepart == "q") {
                date = date.AddMonths((int) number*3);
            } else if (datepart == "month" || datepart == "mm" || datepart == "m") {
                date = date.AddMonths((int) number);
            } else if (datepart == "day" || datepart == "dd" || datepart == "d") {
                date = date.AddDays(number);
            } else if (datepart == "week" || datepart == "wk" || datepart == "ww") {
                date =date.AddDays(number*7);
            } else if (datepart == "hour" || datepart == "hh") {
                date = date.AddHours(number);
            } else if (datepart == "minute" || datepart == "mi") {
                date = date.AddMinutes(number);
            } else if (datepart == "second" || datepart == "ss" || datepart == "s") {
                date = date.AddSeconds(number);
            } else if (datepart == "millisecond" || datepart == "ms") {
                date = date.AddMilliseconds(number);
            }
            return date;
        }

        public GetDateOffset AddOffset(string datepart, long number)
        {
            // The new datepart replaces this one's while the counts add, e.g. (day, 3) with
            // AddOffset("day", 2) gives (day, 5).
            return new GetDateOffset(datepart, number + Number); // It doesn't matter if there is an overflow, as we only need the relative dates
        }

        public Literal LowerLimit() {
            // With Datepart "day" and Number 3 this is now plus 4 days, while UpperLimit gives now
            // plus 2 days.
            return new Literal(DateAdd(Datepart, Number + 1, DateTime.Now));
        }

        public Literal UpperLimit() {
            return new Literal(DateAdd(Datepart, Number - 1, DateTime.Now));
        }
    }
}
