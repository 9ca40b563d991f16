using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp;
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
    }
}
