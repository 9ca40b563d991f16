/*
 * Replays a sequence without end. Each input item is yielded once as it is read and kept in a
 * buffer, then the whole buffer is yielded again and again.
 */
namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using ZalriLio.SQLDataGenerator.Engine.Generators;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Row;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

    internal static class Extender
    {
        public static IEnumerator GetEnumerator(IEnumerator input)
        {
            var buffer = new List<object>();

            while (input.MoveNext())
            {
                var item = input.Current;
                buffer.Add(item);
                yield return item;
            }

            // This loop exits only when nothing was buffered, so the exception below is reached
            // only for an empty input.
            while (buffer.Any())
            {
                foreach (var item in buffer)
                {
                    yield return item;
                }
            }

            throw new DataAccessException("Results list empty", "");
        }
    }

}
