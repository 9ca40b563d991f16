/*
 * Registers the money generator for money columns, defaulting to 0 through 1000 in steps of 1. All
 * generation comes from MoneyBaseGenerator.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using System.Data.SqlTypes;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(
        typeof(double),
        "SQL Type",
        "money",
        "Generates money values",
        DefaultScore = 3), SupportSqlType(SqlType.Money)]
    public class MoneyGenerator : MoneyBaseGenerator
    {
        public MoneyGenerator(GeneratorParameters parameters) : base(parameters)
        {
            // The base constructor has already run, so these values replace whatever it set.
            m_Increment = (SqlMoney) 1;
            m_MinValue = SqlMoney.Zero;
            m_MaxValue = (SqlMoney) 1000.0;
        }
    }
}
