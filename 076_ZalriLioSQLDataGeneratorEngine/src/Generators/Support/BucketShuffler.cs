using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Support
{
    /// <summary>
    /// Shuffles a stream bucket by bucket: each bucket of bucketSize values comes out once each, in an
    /// order the seed picks, so memory stays bounded however long the stream is.
    /// </summary>
    public static class BucketShuffler<T>
    {
        public static IEnumerator<T> GetEnumerator(IEnumerator<T> input, int bucketSize, int seed)
        {
            var bucket = new List<T>(bucketSize);
            while (true)
            {
                bucket.Clear();
                while (bucket.Count < bucketSize && input.MoveNext())
                {
                    bucket.Add(input.Current);
                }
                if (bucket.Count == 0)
                {
                    yield break;
                }
                foreach (int i in RandomSequence.UniqueValues(bucket.Count, seed))
                {
                    yield return bucket[i];
                }
            }
        }
    }
}
