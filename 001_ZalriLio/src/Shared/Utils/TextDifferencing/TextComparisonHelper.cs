/*
 * Pairs two ordered region lists by ComparisonKey, diffs the text of each pair, and flattens the
 * result into one list of comparison rows. Alignment walks both lists with two cursors. Equal keys
 * are paired. Otherwise the code searches ahead on the right, then on the left, and pads skipped
 * regions with null. Each aligned pair produces a header row, a blank row and its diff rows from
 * DiffMatchPatchHelper.CompareStrings. The myRegions output records the output index span and name
 * of each such block. Pairs where either side has several sub-regions are first aligned sub-region
 * by sub-region.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZalriLio.SQL.Shared;

namespace ZalriLio.Shared.Utils.TextDifferencing
{
    public static class TextComparisonHelper
    {
        /// <summary>
        /// Provides comparison strings with their corresponding permanant region names
        /// </summary>
        public static List<DiffHelper.ComparisonString> GetComparisonStrings(
            IList<IRegion> lRegions, IList<IRegion> rRegions, bool ignoreWhiteSpace, bool caseSensitive,
            out List<MyRegion> myRegions)
        {
            IList<IRegion> leftRegions = lRegions;
            IList<IRegion> rightRegions = rRegions;
            var output = new List<DiffHelper.ComparisonString>();
            var alignedLeftRegions = new List<IRegion>();
            var alignedRightRegions = new List<IRegion>();

            // Create a list of region pairs that have the same ComparsionKey
            // If a region is in only one list, it is padded with a null entry so that the two lists
            // are the same size.

            myRegions = new List<MyRegion>();

            // The cursors move only forward. Both aligned lists grow in lockstep, so index i of
            // each holds the two halves of one pair.
            int li = 0;
            int ri = 0;

            while (li < leftRegions.Count && ri < rightRegions.Count)
            {
                if (leftRegions[li].ComparisonKey == rightRegions[ri].ComparisonKey)
                {
                    alignedLeftRegions.Add(leftRegions[li]);
                    alignedRightRegions.Add(rightRegions[ri]);
                    ++li;
                    ++ri;
                    continue;
                }

                //Try to find matching region in rest of right side
                //Add null for any regions skipped on left
                bool found = false;
                // For example, left [A, B] and right [X, A, B]: A is found at ri1 = 1, X is
                // emitted opposite null, and the next pass pairs A with A. The right side is
                // searched before the left.
                for (int ri1 = ri + 1; ri1 < rightRegions.Count; ++ri1)
                {
                    if (leftRegions[li].ComparisonKey == rightRegions[ri1].ComparisonKey)
                    {
                        //Found!
                        for (int ri2 = ri; ri2 < ri1; ++ri2)
                        {
                            alignedRightRegions.Add(rightRegions[ri2]);
                            alignedLeftRegions.Add(null);
                        }
                        // The cursor stops on the match rather than past it, so the equality
                        // branch pairs the two regions on the next pass.
                        ri = ri1;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    continue;
                }

                //Try to find matching region in rest of left side
                //Add null for any regions skipped on right
                for (int li1 = li + 1; li1 < leftRegions.Count; ++li1)
                {
                    if (leftRegions[li1].ComparisonKey == rightRegions[ri].ComparisonKey)
                    {
                        //Found!
                        for (int li2 = li; li2 < li1; ++li2)
                        {
                            alignedLeftRegions.Add(leftRegions[li2]);
                            alignedRightRegions.Add(null);
                        }
                        // As on the right side, the next pass pairs the matched regions through
                        // the equality check.
                        li = li1;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    continue;
                }

                // No region found as a match in the opposite list, insert one for both
                alignedLeftRegions.Add(leftRegions[li]);
                // With the add above, two regions that share no key become two separate rows, each
                // padded with null, instead of one paired row.
                alignedRightRegions.Add(null);
                alignedLeftRegions.Add(null);
                alignedRightRegions.Add(rightRegions[ri]);
                ++li;
                ++ri;
            }

            // round off...
            for (int i = li; i < leftRegions.Count; ++i)
            {
                // Once one list runs out, everything left on the other list is emitted unpaired.
                alignedLeftRegions.Add(leftRegions[i]);
                alignedRightRegions.Add(null);
            }
            for (int i = ri; i < rightRegions.Count; ++i)
            {
                alignedLeftRegions.Add(null);
                alignedRightRegions.Add(rightRegions[i]);
            }

            // produce the comparison strings and align the pairs
            for (int i = 0; i < alignedLeftRegions.Count; i++)
            {
                // This is the first output index of this region's block. It becomes the start of
                // the MyRegion recorded below.
                int start = output.Count;

                IRegion left = alignedLeftRegions[i];
                IRegion right = alignedRightRegions[i];
                string leftString = null;
                string rightString = null;
                string regionName = null;
                List<DiffHelper.ComparisonString> res;
                // The sub-region path runs only when both regions exist and at least one has more
                // than one sub-region. Every other case compares the whole text of each region.
                if (left != null && right != null &&
                    (left.SubRegions.Count > 1 ||
                     right.SubRegions.Count > 1))
                {
                    //More than one sub-region on a side, do a full align

                    var regionPairs = new List<Tuple<string, string>>();
                    // Each sub-region tuple is a key (Item1) and its text (Item2). A missing side
                    // is filled with an empty string rather than null.
                    int ai = 0;
                    int bi = 0;
                    while (ai < left.SubRegions.Count && bi < right.SubRegions.Count)
                    {
                        Tuple<string, string> aregs = left.SubRegions[ai];
                        Tuple<string, string> bregs = right.SubRegions[bi];
                        if (aregs.Item1.Equals(bregs.Item1))
                        {
                            regionPairs.Add(new Tuple<string, string>(aregs.Item2, bregs.Item2));
                            ++ai;
                            ++bi;
                            continue;
                        }
                        //Match in B
                        bool found = false;
                        // Unlike the region walk, a match found ahead is paired at once, and the
                        // right cursor jumps past it.
                        for (int bi1 = bi + 1; bi1 < right.SubRegions.Count; ++bi1)
                        {
                            if (right.SubRegions[bi1].Item1.Equals(aregs.Item1))
                            {
                                for (int bi2 = bi; bi2 < bi1; ++bi2)
                                {
                                    regionPairs.Add(new Tuple<string, string>("", (right.SubRegions[bi2].Item2)));
                                }

                                regionPairs.Add(new Tuple<string, string>(aregs.Item2, (right.SubRegions[bi1].Item2)));
                                ++ai;
                                bi = bi1 + 1;
                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            continue;
                        }

                        //Match in A
                        for (int ai1 = ai + 1; ai1 < left.SubRegions.Count; ++ai1)
                        {
                            if (left.SubRegions[ai1].Item1.Equals(bregs.Item1))
                            {
                                for (int ai2 = ai; ai2 < ai1; ++ai2)
                                {
                                    regionPairs.Add(new Tuple<string, string>((left.SubRegions[ai2].Item2), ""));
                                }

                                // The skipped left sub-regions are emitted above with empty right
                                // text, then the match is paired and the left cursor jumps past
                                // it.
                                regionPairs.Add(new Tuple<string, string>((left.SubRegions[ai1].Item2), bregs.Item2));
                                ++bi;
                                ai = ai1 + 1;
                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            continue;
                        }

                        //No match
                        regionPairs.Add(new Tuple<string, string>(aregs.Item2, (bregs.Item2)));
                        // Sub-regions with different keys are still paired in one row and diffed
                        // against each other, which is not how the region walk handles them.
                        ++ai;
                        ++bi;
                    }
                    // Leftover sub-regions on either side are compared against empty text.
                    for (int j = ai; j < left.SubRegions.Count; ++j)
                    {
                        regionPairs.Add(new Tuple<string, string>((left.SubRegions[j].Item2), ""));
                    }
                    for (int j = bi; j < right.SubRegions.Count; ++j)
                    {
                        regionPairs.Add(new Tuple<string, string>("", (right.SubRegions[j].Item2)));
                    }

                    var comparisonStrings =
                        new List<DiffHelper.ComparisonString>(regionPairs.Count);
                    foreach (Tuple<string, string> pair in regionPairs)
                    {
                        // Each sub-region pair is diffed separately. The appended newline closes
                        // the last line so that it becomes its own row.
                        comparisonStrings.AddRange(DiffMatchPatchHelper.CompareStrings(
                                                       pair.Item1 + Environment.NewLine,
                                                       pair.Item2 + Environment.NewLine, ignoreWhiteSpace,
                                                       caseSensitive));
                    }

                    res = comparisonStrings;
                    // The block is named after the left region.
                    regionName = left.Name;
                }
                else //Single comparison string, no sub-region processing
                {
                    if (left != null)
                    {
                        leftString = left.ToString();
                        // When both regions exist, the right region's name is assigned last and
                        // wins.
                        regionName = left.Name;
                    }
                    if (right != null)
                    {
                        rightString = right.ToString();
                        regionName = right.Name;
                    }

                    // Concatenating a null string with NewLine gives just NewLine, so a missing
                    // side is compared as one empty line.
                    res = DiffMatchPatchHelper.CompareStrings(leftString + Environment.NewLine,
                                                              rightString + Environment.NewLine,
                                                              ignoreWhiteSpace, caseSensitive);
                }

                if (left != null)
                {
                    if (right == null)
                    {
                        // Header rows show the region name after "-- ", with null on the side that
                        // has no region.
                        output.Add(new RegionComparison("-- " + left.Name, null));
                    }
                    else
                    {
                        // regions can be different even if their contents are equal so check this
                        output.Add(new RegionComparison("-- " + left.Name, "-- " + right.Name, res.Any(item => item.Different)));
                    }
                }
                else
                {
                    // Alignment pads only one side of a pair with null, so right holds a region
                    // here.
                    output.Add(new RegionComparison(null, "-- " + right.Name));
                }
                // A blank row separates the header from the diff rows.
                output.Add(new DiffHelper.ComparisonString("", ""));
                output.AddRange(res);

                // create a record for each main region
                var end = output.Count - 1;
                if (end < start)
                {
                    end = start;
                }
                // The indices are inclusive and cover the header and blank rows. For example, a
                // first region with three diff rows spans 0 to 4.
                myRegions.Add(new MyRegion(start, end, regionName));
            }
            return output;
        }
    }
}
