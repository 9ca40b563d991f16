/*
 * Orders migration scripts for selection in three steps. Scripts with a wider version span come
 * first. Among equal spans, the script whose range overlaps less with the scripts listed for it in
 * the shared overlap dictionary comes first. Remaining ties are ordered by from version, ascending
 * on upgrade and descending on downgrade. Version strings are parsed with long.Parse on every
 * comparison, so a non-numeric version throws FormatException. Every compared script must be a key
 * in the dictionary, or the indexer throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  internal class MigrationScriptSelectionComparer : IComparer<MigrationScript>
  {

    private readonly Dictionary<MigrationScript, HashSet<MigrationScript>> m_OverlappingScripts;
    private readonly bool m_Upgrade;

    public MigrationScriptSelectionComparer(Dictionary<MigrationScript, HashSet<MigrationScript>> overlappingScripts, bool upgrade)
    {
      m_OverlappingScripts = overlappingScripts;
      m_Upgrade = upgrade;
    }

    #region IComparer<MigrationScript> Members
    /// <summary>
    /// Span example: x from 3 to 10 has distance 7 and y from 8 to 5 has distance 3, since min and
    /// max make direction irrelevant. distanceY.CompareTo(distanceX) is 3.CompareTo(7), which is
    /// negative, so x sorts before y.
    /// </summary>
    public int Compare(MigrationScript x, MigrationScript y)
    {
      long toVersionX = long.Parse(x.ToVersion.Version);
      long fromVersionX = long.Parse(x.FromVersion.Version);
      long minX = Math.Min(toVersionX, fromVersionX);
      long maxX = Math.Max(toVersionX, fromVersionX);

      long toVersionY = long.Parse(y.ToVersion.Version);
      long fromVersionY = long.Parse(y.FromVersion.Version);
      long minY = Math.Min(toVersionY, fromVersionY);
      long maxY = Math.Max(toVersionY, fromVersionY);

      // larger distances go first
      long distanceX = maxX - minX;
      long distanceY = maxY - minY;
      int result = distanceY.CompareTo(distanceX);
      if (result != 0) return result;

      // fewer overlaps go first    
      result = GetTotalOverlap(x, minX, maxX).CompareTo(GetTotalOverlap(y, minY, maxY));

      if (result != 0) return result;

      // upgrade: older versions go first
      //downgrade: newer versions go first      
      return m_Upgrade ? fromVersionX.CompareTo(fromVersionY) : -fromVersionX.CompareTo(fromVersionY);
    }

    /// <summary>
    /// Sums the shared length between this script's range and every range in its overlap set,
    /// giving 0 for an empty set. For example, [1, 5] against [3, 8] and [4, 6] gives 2 + 1 = 3.
    /// </summary>
    private long GetTotalOverlap(MigrationScript script, long min, long max)
    {
      long totalOverlap = 0;
      var overlappingScripts = m_OverlappingScripts[script];
      foreach (var overlappingScript in overlappingScripts)
      {
        long overlapToVersion = long.Parse(overlappingScript.ToVersion.Version);
        long overlapFromVersion = long.Parse(overlappingScript.FromVersion.Version);
        long overlapMin = Math.Min(overlapToVersion, overlapFromVersion);
        long overlapMax = Math.Max(overlapToVersion, overlapFromVersion);
        totalOverlap += GetOverlap(min, max, overlapMin, overlapMax);
      }
      return totalOverlap;
    }

    /// <summary>
    /// Ranges that only touch, such as [1, 3] and [3, 5], give 3 - 3 = 0.
    /// </summary>
    private static long GetOverlap(long min1, long max1, long min2, long max2)
    {
      // The length of the shared range, or zero when the ranges are disjoint. For [1, 5] and [3, 8]
      // it gives 5 - 3 = 2.
      return Math.Max(Math.Min(max1, max2) - Math.Max(min1, min2), 0);
    }
    #endregion
  }
}
