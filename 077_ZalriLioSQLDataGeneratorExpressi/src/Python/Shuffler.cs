/*
 * Reads the input in batches of up to 100 and yields each batch, reordered by an index sequence
 * from RandomSequence, before reading the next batch. The same seed is passed for every batch.
 */
namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using ZalriLio.SQLDataGenerator.Engine.Generators;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

    // This component takes a source of items and buffers them along with a fresh ordering, shuffled,
    // and yields them.
    internal static class Shuffler
    {
        private const int c_BatchSize = 100;

        public static IEnumerator GetEnumerator(IEnumerator input, bool unique, int seed)
        {
            while (true)
            {
                var list = GetBatch(input, c_BatchSize);

                // The last batch may be short, so 250 items give batches of 100, 100 and 50; an
                // empty batch ends the sequence.
                if (!list.Any())
                {
                    yield break;
                }

                // A GenerationException thrown by ShuffleList propagates to the caller.
                var shuffledItems = ShuffleList(list, unique, seed);

                while (shuffledItems.MoveNext())
                {
                    yield return shuffledItems.Current;
                }
            }
        }

        private static IEnumerable ElementsAt(IList list, IEnumerable<int> ints)
        {
            // The lookup is deferred: each index is resolved as the enumerator advances, so the
            // output has as many items as indexes produced.
            return ints.Select(i => list[i]);
        }

        private static IEnumerator ShuffleList(IList list, bool unique, int seed)
        {
            var numberOfItems = list.Count;
            // unique selects UniqueValues and otherwise RandomValues is used; both receive the
            // batch size and the same seed.
            var indexes = unique
                              ? RandomSequence.UniqueValues(
                                  numberOfItems,
                                  seed)
                              : RandomSequence.RandomValues(numberOfItems, seed);

            return ElementsAt(list, indexes).GetEnumerator();
        }

        private static List<object> GetBatch(IEnumerator input, int batchSize)
        {
            var batch = new List<object>(batchSize);
            for (var i = 0; i < batchSize; i++)
            {
                if (!input.MoveNext())
                {
                    break;
                }

                batch.Add(input.Current);
            }
            return batch;
        }
    }
}
