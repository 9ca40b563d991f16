/*
 * Lines up two ordered lists of named regions and builds a side-by-side line diff of them. A first
 * pass walks both lists with two cursors, pairing regions of equal name and padding with null
 * where one side has regions the other lacks before the next match. A second pass diffs each
 * aligned pair: if either side has more than one subregion, the subregions are first aligned by
 * key; otherwise the whole region text is compared. Each pair's output starts with a marked "--
 * name" header line and a blank line, and its start and end positions in the result are recorded
 * in objectLines.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.DalbeBex.Engine;
using System.Linq;
using ComparisonString = ZalriLio.SQL.Shared.DiffHelper.ComparisonString;
using DiffHelper = ZalriLio.SQL.Shared.DiffHelper;

/// <summary>
/// Static class to store methods that align and diff strings
/// </summary>
static class RegionAligner
{
    /// <summary>
    /// Method to align and diff 2 snapshots
    /// </summary>
    /// <param name="leftRegions">The first snapshot regions</param>
    /// <param name="rightRegions">The second snapshot regions</param>
    /// <param name="objectLines">output of list of names of objects and corresponding lines in merged file</param>
    /// <param name="options">Comparison options - defines whether or not to ignore case and whitespace</param>
    /// <returns><see cref="ZalriLio.SQL.Shared.DiffHelper.ComparisonString"/>'s holding lines of the diff</returns>
    public static List<ComparisonString> AlignRegions(Regions leftRegions, Regions rightRegions, out List<RegionSpan> objectLines, ZalriLio.DalbeBex.Engine.Options options)
    {
        // lines is the merged output, and each aligned row adds a header, a blank line and its
        // diff lines to it.
        List<ComparisonString> lines = new List<ComparisonString>();
        // leftAligned and rightAligned always grow together, so index i in both describes one row;
        // null marks a region absent on that side.
        List<Region> leftAligned = new List<Region>();
        List<Region> rightAligned = new List<Region>();
        objectLines = new List<RegionSpan>();

        int left = 0;
        int right = 0;

        // Matching is greedy: the first later occurrence wins, and names are compared exactly with
        // ==.
        while (left < leftRegions.Count && right < rightRegions.Count)
        {
            if (leftRegions[left].Name == rightRegions[right].Name)
            {
                leftAligned.Add(leftRegions[left]);
                rightAligned.Add(rightRegions[right]);
                left++;
                right++;
                continue;
            }

            // On a mismatch, first look ahead on the right for the current left name; the right
            // regions skipped over become right-only rows. E.g. left [A,C], right [B,A] gives rows
            // (null,B), (A,A), (C,null).
            bool inserted = false;

            //If it is in one of the lists later
            for (int i = right + 1; i < rightRegions.Count; i++)
            {
                if (leftRegions[left].Name == rightRegions[i].Name)
                {
                    for (int j = right; j < i; j++)
                    {
                        rightAligned.Add(rightRegions[j]);
                        leftAligned.Add(null);
                    }
                    // right is set to i, not i+1, so the next iteration pairs the match through
                    // the equal-name branch.
                    right = i;
                    inserted = true;
                    break;
                }
            }

            // The left list is searched for the current right name only when the left name does
            // not reappear on the right.
            if (!inserted)
            {
                for (int i = left + 1; i < leftRegions.Count; i++)
                {
                    if (leftRegions[i].Name == rightRegions[right].Name)
                    {
                        for (int j = left; j < i; j++)
                        {
                            leftAligned.Add(leftRegions[j]);
                            rightAligned.Add(null);
                        }
                        left = i;
                        inserted = true;
                        break;
                    }
                }
            }

            // Neither name reappears on the other side, so both become one-sided rows, left first:
            // a rename shows as a removal followed by an addition.
            if (!inserted)
            {
                leftAligned.Add(leftRegions[left]);
                rightAligned.Add(null);
                leftAligned.Add(null);
                rightAligned.Add(rightRegions[right]);
                left++;
                right++;
            }
        }

        // Whatever remains after one list is exhausted becomes one-sided rows; at most one of
        // these two loops adds anything.
        for (int i = left; i < leftRegions.Count; i++)
        {
            leftAligned.Add(leftRegions[i]);
            rightAligned.Add(null);
        }

        for (int i = right; i < rightRegions.Count; i++)
        {
            leftAligned.Add(null);
            rightAligned.Add(rightRegions[i]);
        }

        // now do the actual diff

        for (int i = 0; i < leftAligned.Count; i++)
        {
            // startLine is the index of this row's header line in lines, and it becomes the start
            // of the row's RegionSpan.
            int startLine = lines.Count;
            Region leftRegion = leftAligned[i];
            Region rightRegion = rightAligned[i];
            string left_region_string = null;
            string right_region_string = null;
            string name = null;

            // compare case?
            bool compareCase = options.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition);

            // compare whitespace
            bool compareWhitespace = !options.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.IgnoreWhiteSpace);

            List<ComparisonString> diff;

            // Subregion alignment is used only when both sides exist and either has more than one
            // subregion; otherwise the two region strings are compared whole.
            if (leftRegion != null && rightRegion != null &&
                (leftRegion.SubRegions.Count > 1 || rightRegion.SubRegions.Count > 1))
            {
                List<Pair<string, string>> subComp = new List<Pair<string, string>>();

                // compare the subregions to get them aligned
                int index1 = 0;
                int index2 = 0;

                // Same two-cursor scheme as the region pass, but keyed on the subregion key with
                // Equals, and a missing side is an empty string rather than null.
                while (index1 < leftRegion.SubRegions.Count && index2 < rightRegion.SubRegions.Count)
                {
                    KeyValuePair<string, string> kvp1 = leftRegion.SubRegions[index1];
                    KeyValuePair<string, string> kvp2 = rightRegion.SubRegions[index2];

                    if (kvp1.Key.Equals(kvp2.Key))
                    {
                        subComp.Add(new Pair<string, string>(kvp1.Value, kvp2.Value));
                        index1++;
                        index2++;
                        continue;
                    }

                    bool inserted = false;
                    // Unlike the region pass, a look-ahead match is consumed at once: the skipped
                    // right subregions get an empty left, the match is paired, and both cursors
                    // move past it.
                    for (int j = index2 + 1; j < rightRegion.SubRegions.Count; j++)
                    {
                        KeyValuePair<string, string> kvp = rightRegion.SubRegions[j];
                        if (kvp.Key.Equals(kvp1.Key))
                        {
                            for (int k = index2; k < j; k++)
                            {
                                subComp.Add(new Pair<string, string>("", rightRegion.SubRegions[k].Value));
                            }
                            subComp.Add(new Pair<string, string>(kvp1.Value, rightRegion.SubRegions[j].Value));
                            index1++;
                            index2 = j + 1;
                            inserted = true;
                            break;
                        }
                    }

                    if (!inserted)
                    {
                        //If it is in one of the lists later
                        for (int j = index1 + 1; j < leftRegion.SubRegions.Count; j++)
                        {
                            KeyValuePair<string, string> kvp = leftRegion.SubRegions[j];
                            if (kvp.Key.Equals(kvp2.Key))
                            {
                                for (int k = index1; k < j; k++)
                                {
                                    subComp.Add(new Pair<string, string>(leftRegion.SubRegions[k].Value, ""));
                                }
                                subComp.Add(new Pair<string, string>(leftRegion.SubRegions[j].Value, kvp2.Value));
                                index1 = j + 1;
                                index2++;
                                inserted = true;
                                break;
                            }
                        }
                    }

                    // Keys differ and neither reappears, so the two values are still paired and
                    // diffed against each other.
                    if (!inserted)
                    {
                        subComp.Add(new Pair<string, string>(kvp1.Value, kvp2.Value));
                        index1++;
                        index2++;
                    }
                }

                // Leftover subregions on either side are diffed against an empty string.
                for (int j = index1; j < leftRegion.SubRegions.Count; j++)
                {
                    subComp.Add(new Pair<string, string>(leftRegion.SubRegions[j].Value, ""));
                }
                for (int j = index2; j < rightRegion.SubRegions.Count; j++)
                {
                    subComp.Add(new Pair<string, string>("", rightRegion.SubRegions[j].Value));
                }

                // The capacity is only a hint, because each pair can yield several comparison
                // lines.
                List<ComparisonString> combinedResult = new List<ComparisonString>(subComp.Count);

                // now do the actual comparison

                foreach (Pair<string, string> pair in subComp)
                {
                    // Each pair is diffed on its own, and the results are concatenated so the
                    // region's diff follows the aligned subregion order.
                    combinedResult.AddRange(DiffHelper.CompareStrings(pair.Left, pair.Right, !compareWhitespace, compareCase).Cast<ComparisonString>());
                }

                diff = combinedResult;

                // Both regions share the same name here, because the alignment pass pairs two
                // non-null regions only when their names are equal.
                name = leftRegion.Name;
            }
            else
            {
                // A missing side stays a null string for CompareStrings; when both sides exist,
                // the right name overwrites the left name with the same value.
                if (leftRegion != null)
                {
                    left_region_string = leftRegion.ToString();
                    name = leftRegion.Name;
                }
                if (rightRegion != null)
                {
                    right_region_string = rightRegion.ToString();
                    name = rightRegion.Name;
                }

                diff = DiffHelper.CompareStrings(left_region_string, right_region_string, !compareWhitespace, compareCase).Cast<ComparisonString>().ToList();
            }

            // different is true if any line of the region's diff is marked Different; it only
            // decides how the header line is marked.
            bool different = false;
            foreach (ComparisonString s in diff)
            {
                // check if this is different
                if (s.Different)
                {
                    different = true;
                    break;
                }
            }

            // One-sided rows get a header on their own side only, built with the two-argument
            // constructor, so they are marked not different; paired rows carry the computed flag.
            if (leftRegion != null)
            {
                if (rightRegion == null)
                {
                    lines.Add(new MarkedComparisonString("-- " + leftRegion.Name, null));
                }
                else if (!different)
                {
                    lines.Add(new MarkedComparisonString("-- " + leftRegion.Name, "-- " + rightRegion.Name, false));
                }
                else
                {
                    lines.Add(new MarkedComparisonString("-- " + leftRegion.Name, "-- " + rightRegion.Name, true));
                }
            }
            else
            {
                // leftRegion is null here, so rightRegion is non-null, because every aligned row
                // has at least one side.
                lines.Add(new MarkedComparisonString(null, "-- " + rightRegion.Name));
            }

            // A blank line separates the header from the region's diff lines.
            lines.Add(new ComparisonString("", ""));
            lines.AddRange(diff);
            // endLine is the index of this row's last line; e.g. startLine 10 with a 3-line diff
            // puts the header at 10, the blank at 11 and the diff at 12 to 14, so endLine is 14.
            int endLine = lines.Count - 1;
            if (endLine < startLine)
            {
                endLine = startLine;
            }

            // objectLines gets one span per aligned row, in row order.
            objectLines.Add(new RegionSpan(startLine, endLine, name));
        }

        return lines;
    }
}
