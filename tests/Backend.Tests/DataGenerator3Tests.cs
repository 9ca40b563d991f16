using System.Collections;
using System.Linq;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Issue 25, job 3: 078's number distributions yield values inside the column's range.</summary>
    public class DataGenerator3Tests
    {
        [Fact]
        public void AUniqueUniformDistributionYieldsDistinctValuesInsideItsRange()
        {
            var values = ((IEnumerable) new UniformEnumerator(true, 10, 20, 7, 50)).Cast<double>().ToList();

            Assert.Equal(50, values.Count);
            Assert.Equal(50, values.Distinct().Count());
            Assert.All(values, v => Assert.InRange(v, 10, 20));
        }

        [Fact]
        public void AMinimumAboveTheMaximumYieldsNoValues()
        {
            Assert.Empty(((IEnumerable) new UniformEnumerator(false, 20, 10, 7)).Cast<double>());
        }
    }
}
