/*
 * Integer unit conversions between days, hours, minutes, seconds, milliseconds and 100-nanosecond
 * ticks. Methods going to a smaller unit multiply. Methods going to a larger unit divide,
 * truncating toward zero. Multi-step conversions are built by chaining the one-step methods.
 */
using System;

namespace Reflector.Application.Util {
  internal class TimeUtils {
    /// <summary>
    /// Private constructor: only the static members are meant to be used.
    /// </summary>
    private TimeUtils() {
    }

    /// <summary>
    /// Multiplies by TimeSpan.TicksPerMillisecond (10,000); 3 ms gives 30,000 ticks.
    /// </summary>
    internal static long MillisecondsToTicks(long timePeriodMillis) {
      return timePeriodMillis * TimeSpan.TicksPerMillisecond;
    }

    internal static long SecondsToMilliseconds(long timePeriodSeconds) {
      return timePeriodSeconds * 1000;
    }

    internal static long SecondsToTicks(long timePeriodSeconds) {
      // 2 seconds gives 20,000,000 ticks.
      return timePeriodSeconds * TimeSpan.TicksPerSecond;
    }

    internal static long MinutesToSeconds(long timePeriodMinutes) {
      return timePeriodMinutes * 60;
    }

    internal static long MinutesToMilliseconds(long timePeriodMinutes) {
      // Chained: 2 minutes → 120 seconds → 120,000 ms.
      return SecondsToMilliseconds(MinutesToSeconds(timePeriodMinutes));
    }

    internal static long MinutesToTicks(long timePeriodMinutes) {
      return timePeriodMinutes * TimeSpan.TicksPerMinute;
    }

    internal static long HoursToMinutes(long timePeriodHours) {
      return timePeriodHours * 60;
    }

    internal static long HoursToSeconds(long timePeriodHours) {
      return MinutesToSeconds(HoursToMinutes(timePeriodHours));
    }

    internal static long HoursToMilliseconds(long timePeriodHours) {
      // Chained through minutes and seconds: 1 hour → 60 → 3,600 → 3,600,000 ms.
      return SecondsToMilliseconds(HoursToSeconds(timePeriodHours));
    }

    internal static long HoursToTicks(long timePeriodHours) {
      return timePeriodHours * TimeSpan.TicksPerHour;
    }

    internal static long DaysToHours(long timePeriodDays) {
      return timePeriodDays * 24;
    }

    internal static long DaysToMinutes(long timePeriodDays) {
      return HoursToMinutes(DaysToHours(timePeriodDays));
    }

    internal static long DaysToSeconds(long timePeriodDays) {
      return MinutesToSeconds(DaysToMinutes(timePeriodDays));
    }

    internal static long DaysToMilliseconds(long timePeriodDays) {
      // 1 day gives 86,400,000 ms; large day counts can exceed the range of long in the tick and
      // millisecond conversions.
      return SecondsToMilliseconds(DaysToSeconds(timePeriodDays));
    }

    internal static long DaysToTicks(long timePeriodDays) {
      return timePeriodDays * TimeSpan.TicksPerDay;
    }

    internal static long TicksToMilliseconds(long timePeriodTicks) {
      // Integer division drops partial milliseconds: 19,999 ticks gives 1.
      return timePeriodTicks / TimeSpan.TicksPerMillisecond;
    }

    internal static long MillisecondsToSeconds(long timePeriodMillis) {
      // Truncates toward zero: 1,999 gives 1 and -1,500 gives -1.
      return timePeriodMillis / 1000;
    }

    internal static long TicksToSeconds(long timePeriodTicks) {
      // Both operands are long, so the cast changes nothing.
      return (long)(timePeriodTicks / TimeSpan.TicksPerSecond);
    }

    internal static long SecondsToMinutes(long timePeriodSeconds) {
      return timePeriodSeconds / 60;
    }

    internal static long MillisecondsToMinutes(long timePeriodMillis) {
      // Truncating at each step gives the same result as one division by 60,000: 119,999 ms → 119
      // s → 1 min.
      return SecondsToMinutes(MillisecondsToSeconds(timePeriodMillis));
    }

    internal static long TicksToMinutes(long timePeriodTicks) {
      return (long)(timePeriodTicks / TimeSpan.TicksPerMinute);
    }

    internal static long MinutesToHours(long timePeriodMinutes) {
      return timePeriodMinutes / 60;
    }

    internal static long SecondsToHours(long timePeriodSeconds) {
      return MinutesToHours(SecondsToMinutes(timePeriodSeconds));
    }

    internal static long MillisecondsToHours(long timePeriodMillis) {
      return SecondsToHours(MillisecondsToSeconds(timePeriodMillis));
    }

    internal static long TicksToHours(long timePeriodTicks) {
      return (long)(timePeriodTicks / TimeSpan.TicksPerHour);
    }

    internal static long HoursToDays(long timePeriodHours) {
      return timePeriodHours / 24;
    }

    internal static long MinutesToDays(long timePeriodMinutes) {
      return HoursToDays(MinutesToHours(timePeriodMinutes));
    }

    internal static long SecondsToDays(long timePeriodSeconds) {
      return MinutesToDays(SecondsToMinutes(timePeriodSeconds));
    }

    internal static long MillisecondsToDays(long timePeriodMillis) {
      // 90,000,000 ms → 90,000 s → 1,500 min → 25 h → 1 day.
      return SecondsToDays(MillisecondsToSeconds(timePeriodMillis));
    }

    internal static long TicksToDays(long timePeriodTicks) {
      return (long)(timePeriodTicks / TimeSpan.TicksPerDay);
    }
  }
}
