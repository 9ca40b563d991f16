/*
 * Compares the role grants of a user between a source and a target database and records one
 * RolePrivilegeDifference for each grant. When the user exists on both sides, CompareProperties
 * creates a fresh Privileges list and calls IsPrivilegesDifferent, which pairs grants from both
 * sides, compares each pair and appends the results. When the user exists on only one side, the
 * one-sided overrides wrap each grant with a null counterpart. Privileges must be created before
 * IsPrivilegesDifferent runs, because that method only appends to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IPrivCollection<IRolePrivilege>))]
    [ComparisonMethod("Privileges", PropertyComparator.Custom, "IsPrivilegesDifferent")]
    public sealed class UserRolePrivilegesDifference : SchemaObjectDifference<IPrivCollection<IRolePrivilege>>
    {
        internal UserRolePrivilegesDifference(DatabaseComparison comparison, IPrivCollection<IRolePrivilege> source,
                                              IPrivCollection<IRolePrivilege> target)
            : base(comparison, source, target) { }

        bool IsPrivilegesDifferent(IEnumerable<IRolePrivilege> sourcePrivileges,
                                   IEnumerable<IRolePrivilege> targetPrivileges,
                                   ComparisonState state)
        {
            // Special roles/grants will be prepopulated in each database. They are already present
            // in Target. We just need to compare Source with special roles, if option Grant is set
            // to true.
            if (!state.Options[Option.IncludeRolePermissions])
            {
                // Returning false leaves Privileges as the empty list that CompareProperties
                // created, so no per-grant differences are recorded.
                return false;
            }
            
            // Only grants with ScriptAs Grant take part; grants scripted another way are left out
            // of both sides before pairing.
            sourcePrivileges = sourcePrivileges.Where(a => a.ScriptAs == PrivScriptAs.Grant);
            targetPrivileges = targetPrivileges.Where(a => a.ScriptAs == PrivScriptAs.Grant);

            // This is a full outer join: each source grant is matched with equal target grants by
            // the elements' own equality, or with null via DefaultIfEmpty, and the reverse join
            // does the same for target grants with a null source. For source {A, B} and target {B,
            // C} this gives (A, null), (B, B) and (null, C). (B, B) is built from both directions,
            // and Union keeps one copy of pairs that UnionPair's equality treats as equal. The
            // Where filters above are deferred, so both joins read the filtered sequences when the
            // loop enumerates.
            IEnumerable<UnionPair<IRolePrivilege, IRolePrivilege>> privileges =
                sourcePrivileges.GroupJoin(targetPrivileges, a => a, b => b, (a, ab) => new {a, ab})
                    .SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new UnionPair<IRolePrivilege, IRolePrivilege>(a.a, b))
                .Union
                    (
                        targetPrivileges.GroupJoin
                            (
                                sourcePrivileges,
                                a => a,
                                b => b,
                                (a, ab) => new {a, ab}
                            )
                            .SelectMany(a => a.ab.DefaultIfEmpty(), (a, b) => new UnionPair<IRolePrivilege, IRolePrivilege>(b, a.a))
                    );
                
            // Any pair that is not Equal makes the result true, but the loop goes on so that the
            // difference for every pair is still added to Privileges.
            bool result = false;
            foreach (UnionPair<IRolePrivilege, IRolePrivilege> pair in privileges)
            {
                IRolePrivilege sourcePrivilege = pair.source;
                IRolePrivilege targetPrivilege = pair.target;
                RolePrivilegeDifference rPrivDiff = new RolePrivilegeDifference(Comparison, sourcePrivilege, targetPrivilege);
                rPrivDiff.Compare(state);
                if (rPrivDiff.ComparisonStatus != ComparisonStatus.Equal)
                {
                    result = true;
                }
                Privileges.Add(rPrivDiff);
            }
            return result;
        }

        /// <summary>
        /// Holds the per-grant results and is replaced by a new list at the start of each
        /// comparison override, so results from an earlier run are not kept.
        /// </summary>
        public List<RolePrivilegeDifference> Privileges { get; private set; }

        #region Overrides

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus comparisonStatus = ComparisonStatus.Equal;

            Privileges = new List<RolePrivilegeDifference>();
            // The bool from IsPrivilegesDifferent is folded into comparisonStatus, which starts at
            // Equal.
            Utils.SetParentComparisonStatus(IsPrivilegesDifferent(ObjectInSource.Privileges,
                                                                  ObjectInTarget.Privileges,
                                                                  state),
                                            ref comparisonStatus);

            return comparisonStatus;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            Privileges = new List<RolePrivilegeDifference>();
            // The user exists only in source, so each grant is wrapped with a null target. Here,
            // no option check or ScriptAs filter is applied before the grants are handed to
            // Utils.CompareOnlyInOneCollection.
            Utils.CompareOnlyInOneCollection(ObjectInSource.Privileges,
                                             Privileges,
                                             obj => new RolePrivilegeDifference(Comparison, obj, null),
                                             state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            Privileges = new List<RolePrivilegeDifference>();
            // This mirrors the source-only case: each target grant is wrapped with a null source
            // and collected into a new Privileges list.
            Utils.CompareOnlyInOneCollection(ObjectInTarget.Privileges,
                                             Privileges,
                                             obj => new RolePrivilegeDifference(Comparison, null, obj),
                                             state);
        }

        #endregion
    }
}
