/*
 * Defines the generator for the SQL datetime type, stepping one second by default. Its tick
 * multiplier is fixed at ten milliseconds. Its lower bound is taken from SqlDateTime, while its
 * upper bound is System.DateTime.MaxValue.
 */
using System;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
  [Generator(typeof (System.DateTime), "SQL Type", "datetime", "Generates datetime values",
    DefaultScore = 3)]
  [SupportSqlType(SqlType.DateTime)]
  public class DateTimeGenerator : DateTimeGeneratorBase
  {
    public DateTimeGenerator(GeneratorParameters parameters)
            : base(parameters, true, false)
    {
      m_Increment = new TimeSpan(0, 0, 0, 1);
      m_MinValue = new System.DateTime(1953, 1, 1);
      m_MaxValue = new System.DateTime(2007, 12, 31);
    }

    protected override long TicksMultiplier
    {
      // TicksPerMillisecond is 10,000, so this gives 100,000 ticks, a 10 ms granularity.
      get { return TimeSpan.TicksPerMillisecond*10; }
    }

    internal override System.DateTime MinDate
    {
      // Uses SqlDateTime's minimum instead of DateTime.MinValue, so the lower bound follows the
      // SQL datetime type's range.
      get { return SqlDateTime.MinValue.Value; }
    }

    internal override System.DateTime MaxDate
    {
      get { return System.DateTime.MaxValue; }
    }
  }
}
