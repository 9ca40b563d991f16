/*
 * Generates smallmoney values using the money sequence and random logic. Any minimum or maximum
 * outside the smallmoney limits of -214748.3648 to 214748.3647 is rejected. The defaults are 0
 * through 1000 in steps of 1.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Generators.Resources;
using System;
using System.Data.SqlTypes;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(
        typeof(decimal),
        "SQL Type",
        "smallmoney",
        "Generates smallmoney values",
        DefaultScore =3), SupportSqlType(SqlType.SmallMoney)]
    public class SmallMoneyGenerator : MoneyBaseGenerator
    {
        public SmallMoneyGenerator(GeneratorParameters parameters) : base(parameters)
        {
            m_Increment = (SqlMoney) 1;
            m_MinValue = SqlMoney.Zero;
            m_MaxValue = (SqlMoney) 1000.0;
        }

        private readonly SqlMoney m_SmallMoneyMaxValue = SqlMoney.Parse("214748.3647");
        private readonly SqlMoney m_SmallMoneyMinValue = SqlMoney.Parse("-214748.3648");

        /// <summary>
        /// Both checks are inclusive, so the limits themselves pass. Anything beyond them throws
        /// ArgumentOutOfRangeException instead of being clamped, and a valid value comes back
        /// unchanged.
        /// </summary>
        public override SqlMoney ValidateMinValue(SqlMoney val)
        {
            if (val < m_SmallMoneyMinValue || val > m_SmallMoneyMaxValue)
                throw new ArgumentOutOfRangeException(ExceptionStrings.BadValue);

            return val;
        }

        /// <summary>
        /// Applies the same limits to the maximum, without comparing it to the minimum.
        /// </summary>
        public override SqlMoney ValidateMaxValue(SqlMoney val)
        {
            if (val < m_SmallMoneyMinValue || val > m_SmallMoneyMaxValue)
                throw new ArgumentOutOfRangeException(ExceptionStrings.BadValue);

            return val;
        }
    }
}
