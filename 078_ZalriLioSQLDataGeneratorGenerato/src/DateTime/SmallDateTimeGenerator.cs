/*
 * Sets up the shared date/time generator base for smalldatetime: a default range from 1980 to the
 * end of 2007 stepped by one minute, outer limits of 1900-01-01 to 2079-06-06, and minute-sized
 * ticks.
 */
using System;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
	[Generator(typeof(System.DateTime), "SQL Type", "smalldatetime", "Generates smalldatetime values", DefaultScore = 3)]
	[SupportSqlType(SqlType.smalldatetime)]
	public class SmallDateTimeGenerator : DateTimeGeneratorBase {

		public SmallDateTimeGenerator(GeneratorParameters parameters) : base(parameters, true, false) {
			m_Increment = new TimeSpan(0, 0, 1, 0);
			m_MinValue = new System.DateTime(1980, 1, 1);
			m_MaxValue = new System.DateTime(2007, 12, 31);
		}

		internal override System.DateTime MinDate { get; } = new System.DateTime(1900, 1, 1);
		internal override System.DateTime MaxDate { get; } = new System.DateTime(2079, 6, 6);

		protected override long TicksMultiplier {
			get {
				// 600,000,000 ticks of 100 ns each make 60 seconds, so generated values fall on
				// whole minutes.
				return 600000000L;
			}
		}
	}
}
