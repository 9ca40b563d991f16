/*
 * Treats overlapping or touching ranges as equal; otherwise orders by which range lies wholly
 * first.
 */
using ZalriLio.SqlPrompt.Metadata.Utils;
using System.Collections.Generic;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
  internal class RangeOverlapsComparer : IComparer<Range>
  {
    public int Compare(Range x, Range y)
    {
      // Bounds are inclusive, so an End of 5 against a Start of 5 returns 0.
      return x.End < y.Start ? -1 : (x.Start > y.End ? 1 : 0);
    }
  }
}
