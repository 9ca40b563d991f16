using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Issue 25, job 3: the regular-expression generator's engine (077) yields matching values; a bad expression is reported.</summary>
    public class DataGeneratorTests
    {
        [Fact]
        public void ARegexYieldsMatchingValuesAndABadOneIsAParseError()
        {
            RENode re = REParse.Parse("[A-C]{2}-[0-9]{1,3}");
            Assert.Equal(9u * (10 + 100 + 1000), re.Count);
            var values = new List<string>();
            IEnumerator<string> random = re.GetRandomValues(new Random(7));
            for (int i = 0; i < 50 && random.MoveNext(); i++)
                values.Add(random.Current);
            Assert.Equal(50, values.Count);
            Assert.All(values, v => Assert.Matches("^[A-C]{2}-[0-9]{1,3}$", v));

            var error = Assert.Throws<ParseError>(() => REParse.Parse("[0-9]{3"));
            Assert.Contains("Missing", error.Message);
        }

        [Fact]
        public void AUniqueUniformDistributionUsesEachSlotOnceInASeededOrder()
        {
            // 1000 slots over 0..1000: every slot's midpoint comes once, in an order the seed picks.
            var first = new UniformEnumerator(true, 0, 1000, 42, 1000).Cast<double>().ToList();
            Assert.Equal(Enumerable.Range(0, 1000), first.Select(v => (int) v).OrderBy(i => i));
            Assert.NotEqual(first, first.OrderBy(v => v));
            Assert.Equal(first, new UniformEnumerator(true, 0, 1000, 42, 1000).Cast<double>());
            Assert.NotEqual(first, new UniformEnumerator(true, 0, 1000, 43, 1000).Cast<double>());
        }
    }
}
