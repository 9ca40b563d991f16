using System.Collections;
using System.Linq;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Python;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The Shuffler (077) reorders a generator's values in batches of 100.</summary>
    public class DataGeneratorShufflerTests
    {
        [Fact]
        public void AUniqueShuffleKeepsEachValueOnceWithinItsBatch()
        {
            IEnumerator shuffled = Shuffler.GetEnumerator(Enumerable.Range(0, 250).GetEnumerator(), true, 42);
            var values = new System.Collections.Generic.List<int>();
            while (shuffled.MoveNext())
                values.Add((int) shuffled.Current);

            Assert.Equal(Enumerable.Range(0, 100), values.Take(100).OrderBy(v => v));
            Assert.Equal(Enumerable.Range(200, 50), values.Skip(200).OrderBy(v => v));
            Assert.NotEqual(Enumerable.Range(0, 250), values);
        }
    }
}
