/*
 * Compares one object's program-unit privileges between source and target and records one child
 * difference per privilege. When both sides exist, CompareProperties starts a fresh Privileges
 * list. IsPrivilegesDifferent then pairs, compares and appends each privilege, and any inequality
 * sets the parent status. When only one side exists, the one-sided methods fill Privileges with
 * entries whose other side is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
  [Difference(typeof(IPrivCollection<IProgUnitPrivilege>))]
  [ComparisonMethod("Privileges", PropertyComparator.Custom, "IsPrivilegesDifferent")]
  public sealed class UserProgUnitPrivilegesDifference : SchemaObjectDifference<IPrivCollection<IProgUnitPrivilege>>
  {
    internal UserProgUnitPrivilegesDifference(DatabaseComparison comparison, IPrivCollection<IProgUnitPrivilege> source, IPrivCollection<IProgUnitPrivilege> target)
      : base(comparison, source, target) {}

    private bool IsPrivilegesDifferent(IEnumerable<IProgUnitPrivilege> sourcePrivileges,
      IEnumerable<IProgUnitPrivilege> targetPrivileges, ComparisonState state)
    {
      // With this option off the collections count as equal and Privileges stays empty.
      if (!state.Options[Option.IncludeProgUnitPermissions])
        return false;
      // Only privileges scripted as a plain grant take part; all others are ignored on both sides.
      sourcePrivileges = sourcePrivileges.Where(a => a.ScriptAs == PrivScriptAs.Grant);
      targetPrivileges = targetPrivileges.Where(a => a.ScriptAs == PrivScriptAs.Grant);

      // A full outer join built from two left joins keyed on the privilege itself: for source
      // {X,Y} and target {Y,Z} the first join gives (X,null),(Y,Y) and the second gives
      // (Y,Y),(null,Z). Union keeps one (Y,Y) because anonymous objects compare by their members.
      var groups =
        sourcePrivileges.GroupJoin(targetPrivileges,
          a => a, b => b,
          (a, ab) => new {a, ab}).SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new {a = a.a, b})
          .Union(targetPrivileges.GroupJoin(sourcePrivileges,
            a => a, b => b,
            (a, ab) => new {a, ab}).SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new {a = b, b = a.a}));
      var retVal = false;
      // Every pair is compared and stored, equal ones included, so the loop never stops at the
      // first difference.
      foreach (var group in groups)
      {
        IProgUnitPrivilege source = group.a;
        IProgUnitPrivilege target = group.b;
        var procdentDiff = new ProgUnitPrivilegeDifference(Comparison, source, target);
        procdentDiff.Compare(state);
        if(procdentDiff.ComparisonStatus != ComparisonStatus.Equal)
          retVal = true;
        Privileges.Add(procdentDiff);
      }
      return retVal;
    }

    public List<ProgUnitPrivilegeDifference> Privileges
    {
      get;
      private set;
    }

    protected override ComparisonStatus CompareProperties(ComparisonState state)
    {
      ComparisonStatus parentStatus = ComparisonStatus.Equal;

      // IsPrivilegesDifferent appends to this list, so resetting it first keeps entries from an
      // earlier comparison out.
      Privileges = new List<ProgUnitPrivilegeDifference>();

      Utils.SetParentComparisonStatus(
        IsPrivilegesDifferent(ObjectInSource.Privileges, ObjectInTarget.Privileges, state),
        ref parentStatus);

      return parentStatus;
    }

    protected override void CompareSourceProperties(ComparisonState state)
    {
      Privileges = new List<ProgUnitPrivilegeDifference>();
      Utils.CompareOnlyInOneCollection(ObjectInSource.Privileges, Privileges, obj => new ProgUnitPrivilegeDifference(Comparison, obj, null), state);
    }

    protected override void CompareTargetProperties(ComparisonState state)
    {
      Privileges = new List<ProgUnitPrivilegeDifference>();
      Utils.CompareOnlyInOneCollection(ObjectInTarget.Privileges, Privileges, obj => new ProgUnitPrivilegeDifference(Comparison, null, obj), state);
    }
  }
}
