/*
 * Holds the from and to versions and the ordered plan items of one synchronization plan. ToVersion
 * and the items are required, while FromVersion may be null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  public class VersionedSynchronizationPlan
  {
    public VersionInfo FromVersion { get; private set; }

    public VersionInfo ToVersion { get; private set; }

    public ReadOnlyCollection<VersionedSynchronizationPlanItem> PlanItems { get; private set; }

    internal VersionedSynchronizationPlan(VersionInfo fromVersion, VersionInfo toVersion, ReadOnlyCollection<VersionedSynchronizationPlanItem> planItems)
    {
      Aver.ArgumentNotNull(toVersion, "toVersion");
      Aver.ArgumentNotNull(planItems, "planItems");

      FromVersion = fromVersion;
      ToVersion = toVersion;
      PlanItems = planItems;
    }

    /// <summary>
    /// Each get builds a new list of the items' non-null scripts in plan order, so changing that
    /// list leaves the plan unchanged.
    /// </summary>
    public List<MigrationScript> MigrationScripts
    {
      get
      {
        var scripts = new List<MigrationScript>();
        foreach (var item in PlanItems)
        {
          if (item.Script != null)
            scripts.Add(item.Script);
        }
        return scripts;
      }
    }
  }
}
