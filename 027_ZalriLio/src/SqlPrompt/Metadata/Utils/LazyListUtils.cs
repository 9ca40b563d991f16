/*
 * Lazy sequence helpers for reordering grouped items: they split groups by a predicate, move
 * chosen items ahead of others, and do a stable merge sort built from pairwise merges of sorted
 * sequences. Most results are deferred iterators, so inputs are read only when the output is
 * enumerated, and some inputs are read more than once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class LazyListUtils
    {
        /// <summary>
        /// Each group becomes two sequences, its matches then its non-matches, so the output has
        /// twice as many sequences as the input.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Split<T>(IEnumerable<IEnumerable<T>> source, Predicate<T> match)
        {
            foreach (Pair<IEnumerable<T>,IEnumerable<T>>pair in source.Select(ts => Split(ts, match)))
            {
                yield return pair.Left;
                yield return pair.Right;
            }
        }

        private static Pair<IEnumerable<T>, IEnumerable<T>> Split<T>(IEnumerable<T> source, Predicate<T> match)
        {
            // Both halves are deferred filters over the same source, so the source is enumerated,
            // and match is called on each item, once per half.
            return new Pair<IEnumerable<T>, IEnumerable<T>>(source.Where(x => match(x)), source.Where(x => !match(x)));
        }

        private static Pair<IEnumerable<T>, IEnumerable<T>> SplitFromFront<T>(IEnumerable<T> source, Predicate<T> match)
        {
            // Splits into the leading run of matches and everything after it; a match that comes
            // after a non-match stays in the second half.
            return new Pair<IEnumerable<T>, IEnumerable<T>>(source.TakeWhile(x => match(x)), source.SkipWhile(x => match(x)));
        }

        /// <summary>
        /// Yields toPromote in full, duplicates included, then the items that equal none of them,
        /// in their original order; toPromote is enumerated twice.
        /// </summary>
        public static IEnumerable<T> Promote<T>(IEnumerable<T> items, IEnumerable<T> toPromote)
        {
            foreach (T item in toPromote)
            {
                yield return item;
            }

            HashSet<T> uniquePromoted = new HashSet<T>(toPromote);

            foreach (T item in items.Where(item => !uniquePromoted.Contains(item)))
            {
                yield return item;
            }
        }

        public static IEnumerable<T> MergeSort<T>(IEnumerable<T> list, Comparison<T> comparison)
        {
            // Wraps every element as a one-item sequence, which is already sorted, and lets the
            // balanced merge do the sorting.
            return Merge(list.Select(x => Enumerable.Repeat(x, 1)), new DelegateComparer<T>(comparison));
        }

        public static IEnumerable<T> MergeSort<T>(IEnumerable<T> list, IComparer<T> comparer)
        {
            return Merge(list.Select(x => Enumerable.Repeat(x, 1)), comparer);
        }

        public static IEnumerable<T> Merge<T>(IEnumerable<IEnumerable<T>> sourcesEnum, IComparer<T> comparer)
        {
            // The outer sequence is materialised so the number of sources is known for halving;
            // the inner sequences stay lazy.
            List<IEnumerable<T>> sources = sourcesEnum.ToList();
            return Merge(sources, comparer, 0, sources.Count);
        }

        private static IEnumerable<T> Merge<T>(IList<IEnumerable<T>> sources, IComparer<T> comparer, int startIndex, int endIndex)
        {
            switch (endIndex - startIndex)
            {
                case 0:
                {
                    return Enumerable.Empty<T>();
                }
                case 1:
                {
                    return sources[startIndex];
                }
                case 2:
                {
                    return Merge(sources[startIndex], sources[startIndex + 1], comparer);
                }
                default:
                {
                    // Halves the range: for example, five sources split into [0,2) and [2,5), and
                    // [2,5) then splits into [2,3) and [3,5).
                    int mid = startIndex + (endIndex - startIndex)/2;
                    return Merge(Merge(sources, comparer, startIndex, mid), Merge(sources, comparer, mid, endIndex), comparer);
                }
            }
        }

        /// <summary>
        /// Both inputs must already be sorted by comparer. The second input is not enumerated until
        /// the first proves non-empty.
        /// </summary>
        public static IEnumerable<T> Merge<T>(IEnumerable<T> firstSource, IEnumerable<T> secondSource, IComparer<T> comparer)
        {
            IEnumerator<T> firstEnumerator = firstSource.GetEnumerator();
            if (!firstEnumerator.MoveNext())
            {
                foreach (T item in secondSource)
                {
                    yield return item;
                }
                yield break;
            } 

            IEnumerator<T> secondEnumerator = secondSource.GetEnumerator();
            if (!secondEnumerator.MoveNext())
            {
                yield return firstEnumerator.Current;
                while (firstEnumerator.MoveNext())
                {
                    yield return firstEnumerator.Current;
                }
                yield break;
            }

            while (true)
            {
                // The second input wins only when strictly smaller, so on ties the first input's
                // items come first, which makes the sort stable: [1,3] and [2,3] give 1, 2, the
                // first 3, then the second 3.
                if (comparer.Compare(secondEnumerator.Current, firstEnumerator.Current) < 0)
                {
                    yield return secondEnumerator.Current;
                    if (!secondEnumerator.MoveNext())
                    {
                        yield return firstEnumerator.Current;
                        while (firstEnumerator.MoveNext())
                        {
                            yield return firstEnumerator.Current;
                        }
                        yield break;
                    }
                } else {
                    yield return firstEnumerator.Current;
                    if (!firstEnumerator.MoveNext())
                    {
                        // The second enumerator still holds an item that has not been yielded,
                        // which is why this is a do-while loop rather than a while loop.
                        do
                        {
                            yield return secondEnumerator.Current;
                        }
                        while (secondEnumerator.MoveNext());
                        
                        yield break;
                    }                            
                }
            }
        }

        /// <summary>
        /// Yields each group's leading run of matches as the groups are read, then, after the last
        /// group, every remainder in the same order: [[a1,b1],[a2]], where the a items match, gives
        /// [a1], [a2], [b1], [].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> MoveGroupwiseFrontToGlobalFront<T>(IEnumerable<IEnumerable<T>> groups, Predicate<T> predicate)
        {
            List<IEnumerable<T>> remainingLists = new List<IEnumerable<T>>();
            foreach (var pair in groups.Select(candidates => SplitFromFront(candidates, predicate)))
            {
                yield return pair.Left;
                remainingLists.Add(pair.Right);
            }
            foreach (var remainingList in remainingLists)
            {
                yield return remainingList;
            }
        }
    }
}
