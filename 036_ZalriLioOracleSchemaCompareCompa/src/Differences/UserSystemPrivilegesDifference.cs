/*
 * Compares the system privileges granted to a user between a source and a target database and
 * records one SystemPrivilegeDifference for each grant. When both sides exist, CompareProperties
 * creates a fresh Privileges list and calls IsPrivilegesDifferent. That method filters by option,
 * by ScriptAs and, when the database versions differ, by whether the target version supports the
 * privilege type. It then outer-joins both sides, compares each pair and appends the results. The
 * one-sided overrides wrap each grant with a null counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IPrivCollection<ISystemPrivilege>))]
    [ComparisonMethod("Privileges", PropertyComparator.Custom, "IsPrivilegesDifferent")]
    public sealed class UserSystemPrivilegesDifference : SchemaObjectDifference<IPrivCollection<ISystemPrivilege>>
    {
        internal UserSystemPrivilegesDifference(
            DatabaseComparison comparison,
            IPrivCollection<ISystemPrivilege> source,
            IPrivCollection<ISystemPrivilege> target)
            : base(comparison, source, target)
        {
        }

        private bool IsPrivilegesDifferent(
            IEnumerable<ISystemPrivilege> privilegesInSource,
            IEnumerable<ISystemPrivilege> privilegesInTarget,
            ComparisonState state)
        {
            if (!state.Options[Option.IncludeSystemPermissions]) 
            {
                // With the option off, Privileges stays empty and the comparison counts as equal.
                return false;
            }

            // Grants whose ScriptAs is not Grant are excluded on both sides before version
            // filtering and pairing.
            privilegesInSource = privilegesInSource.Where(a => a.ScriptAs == PrivScriptAs.Grant);
            privilegesInTarget = privilegesInTarget.Where(a => a.ScriptAs == PrivScriptAs.Grant);

            // Filter out system privileges in Source that are not supported by Target
            if (ObjectInTarget.Database.DatabaseVersion != ObjectInSource.Database.DatabaseVersion)
            {
                // This runs only when the versions differ. A source grant whose PrivilegeType SKE
                // reports as unsupported for the target version is dropped before pairing, so it
                // is in no pair and cannot make the result true. The reverse join below also reads
                // this filtered sequence, so a target grant equal to a dropped source grant is
                // paired with a null source instead.
                privilegesInSource = privilegesInSource.Where(
                    a => SKE<SystemPrivilegeType>.IsSupported(ObjectInTarget.Database.DatabaseVersion, a.PrivilegeType));
            }

            // For source {A, B} and target {B, C} the two joins give (A, null), (B, B) and (null,
            // C). (B, B) comes from both directions, and Union keeps one copy of pairs that
            // UnionPair's equality treats as equal. Unmatched sides are null through
            // DefaultIfEmpty.
            IEnumerable<UnionPair<ISystemPrivilege, ISystemPrivilege>> privileges =
                privilegesInSource.GroupJoin(privilegesInTarget, a => a, b => b, (a, ab) => new {a, ab})
                    .SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new UnionPair<ISystemPrivilege, ISystemPrivilege>(a.a, b))
                .Union
                    (
                        privilegesInTarget.GroupJoin
                            (
                                privilegesInSource,
                                a => a,
                                b => b,
                                (a, ab) => new {a, ab}
                            )
                            .SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new UnionPair<ISystemPrivilege, ISystemPrivilege>(b, a.a))
                    );

            // A single non-Equal pair makes the result true, while the loop still adds every
            // pair's difference to Privileges.
            bool result = false;
            foreach (UnionPair<ISystemPrivilege, ISystemPrivilege> pair in privileges)
            {
                ISystemPrivilege sourcePrivilege = pair.source;
                ISystemPrivilege targetPrivilege = pair.target;
                SystemPrivilegeDifference sPrivDiff = new SystemPrivilegeDifference(Comparison, sourcePrivilege, targetPrivilege);
                sPrivDiff.Compare(state);
                if (sPrivDiff.ComparisonStatus != ComparisonStatus.Equal)
                {
                    result = true;
                }
                Privileges.Add(sPrivDiff);
            }
            return result;
        }

        /// <summary>
        /// This list is rebuilt by each comparison override, and IsPrivilegesDifferent appends to
        /// it, so it must exist before that method is called.
        /// </summary>
        public List<SystemPrivilegeDifference> Privileges { get; private set; }

        #region Overrides

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus comparisonStatus = ComparisonStatus.Equal;

            Privileges = new List<SystemPrivilegeDifference>();
            // The bool result is folded into comparisonStatus, which starts at Equal.
            Utils.SetParentComparisonStatus(IsPrivilegesDifferent(ObjectInSource.Privileges,
                                                                  ObjectInTarget.Privileges,
                                                                  state),
                                            ref comparisonStatus);

            return comparisonStatus;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            Privileges = new List<SystemPrivilegeDifference>();
            // The user exists only in source: every grant is wrapped with a null target, with no
            // option check, ScriptAs filter or version filter applied here.
            Utils.CompareOnlyInOneCollection(ObjectInSource.Privileges,
                                             Privileges,
                                             obj => new SystemPrivilegeDifference(Comparison, obj, null),
                                             state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            Privileges = new List<SystemPrivilegeDifference>();
            // This mirrors the source-only case: each target grant gets a null source and is
            // collected into a new Privileges list.
            Utils.CompareOnlyInOneCollection(ObjectInTarget.Privileges,
                                             Privileges,
                                             obj => new SystemPrivilegeDifference(Comparison, null, obj),
                                             state);
        }

        #endregion
    }
}
