/*
 * Defines the generator for datetime2, stepping one second by default. Its tick multiplier is not
 * fixed but comes from the target column's declared scale through PrecisionHelper. MinDate and
 * MaxDate allow the whole System.DateTime range.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
  [Generator(typeof(System.DateTime), "SQL Type", "datetime2", "Generates datetime2 values", DefaultScore = 3)]
  [SupportSqlType(SqlType.DateTime2)]
  public class DateTime2Generator : DateTimeGeneratorBase
  {
    public DateTime2Generator(GeneratorParameters parameters)
            : base(parameters, true, false)
    {
      m_Increment = new TimeSpan(0, 0, 0, 1);
      m_MinValue = new System.DateTime(1953, 1, 1);
      m_MaxValue = new System.DateTime(2007, 12, 31);
    }

    protected override long TicksMultiplier
    {
      // Reads m_Parameters.Field.Scale each time the property is accessed, so the parameters must
      // carry a field whenever the base class asks for this value.
      get { return PrecisionHelper.GetTicksPerTypeMinPrecision(m_Parameters.Field.Scale); }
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
