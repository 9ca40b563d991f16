using System.Collections;
using System.Linq;
using ZalriLio.SQLDataGenerator.Generators.List;
using ZalriLio.SQLDataGenerator.Generators.Number;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;
using Xunit;

namespace Backend.Tests
{
    /// <summary>078's uniform distribution refuses a reversed range; the weighted list's ranges (the unique uniform
    /// case and the regex engine are in DataGeneratorTests).</summary>
    public class DataGeneratorRangeTests
    {
        [Fact]
        public void AMinimumAboveTheMaximumYieldsNoValues()
        {
            Assert.Empty(((IEnumerable) new UniformEnumerator(false, 20, 10, 7)).Cast<double>());
        }

        [Fact]
        public void AUniqueSmallintSequenceOverTheWholeRangeGivesEachValueOnceAndEnds()
        {
            IEnumerator values = new Int16Generator(null) { UseSequence = true, Unique = true }.GetNonNullEnumerator(null);
            var seen = new System.Collections.Generic.List<short>();
            while (seen.Count < 70000 && values.MoveNext())
                seen.Add((short) values.Current);

            Assert.Equal(65536, seen.Count);
            Assert.Equal(65536, seen.Distinct().Count());
        }

        [Fact]
        public void AFallingRealSequenceStartsAtTheMaximum()
        {
            var real = new RealGenerator(null) { UseSequence = true, Unique = true, MinValue = 1, MaxValue = 5, Increment = -1 };
            IEnumerator values = real.GetNonNullEnumerator(null);
            var seen = new System.Collections.Generic.List<float>();
            while (values.MoveNext())
                seen.Add((float) values.Current);

            Assert.Equal(new float[] { 5, 4, 3, 2, 1 }, seen);
        }

        [Fact]
        public void AUniformDistributionOverTheWholeDoubleRangeGivesFiniteValues()
        {
            var values = ((IEnumerable) new UniformEnumerator(false, double.MinValue, double.MaxValue, 7)).Cast<double>().Take(50).ToList();

            Assert.All(values, v => Assert.False(double.IsInfinity(v) || double.IsNaN(v)));
        }

        [Fact]
        public void AWeightedListGivesEachItemARangeAsWideAsItsWeight()
        {
            var items = new WeightedListItems { new WeightedListItem("red", 2), new WeightedListItem("blue", 3) };

            Assert.Equal(5, items.DeriveCalcValues());
            Assert.Equal(new[] { 0, 2, 2, 5 }, new[] { items[0].RelativeWeightMin, items[0].RelativeWeightMax, items[1].RelativeWeightMin, items[1].RelativeWeightMax });
        }
    }
}
