/*
 * Defines the generator for the SQL date type on top of the shared date/time base, with day-sized
 * steps. The constructor sets a one-day increment, a default value range and offsets from zero to
 * seven days. MinDate and MaxDate allow the whole System.DateTime range.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
  [Generator(typeof(System.DateTime), "SQL Type", "date", "Generates date values", DefaultScore = 3)]
  [SupportSqlType(SqlType.Date)]
  public class DateGenerator : DateTimeGeneratorBase
  {
    public DateGenerator(GeneratorParameters parameters)
            : base(parameters, false, false)
    {
      m_Increment = new TimeSpan(1, 0, 0, 0);
      m_MinValue = new System.DateTime(1953, 1, 1);
      m_MaxValue = new System.DateTime(2007, 12, 31);
      MinOffset = new TimeSpan(0, 0, 0);
      // Offsets run from zero up to a week.
      MaxOffset = new TimeSpan(7, 0, 0, 0);
    }

    protected override long TicksMultiplier
    {
      // 864000000000 equals TimeSpan.TicksPerDay, which is 10,000,000 ticks per second times
      // 86,400 seconds.
      get { return 864000000000; }
    }

    internal override System.DateTime MinDate
    {
      get { return System.DateTime.MinValue; }
    }

    internal override System.DateTime MaxDate
    {
      get { return System.DateTime.MaxValue; }
    }
  }
}
