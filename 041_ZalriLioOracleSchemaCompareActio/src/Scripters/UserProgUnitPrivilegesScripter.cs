/*
 * Turns one user's program-unit privilege differences into a single grants region of revoke and
 * grant statements. Each difference is read in list order, and its statements are appended
 * straight away, so the script follows the order of the list passed in. The statement text comes
 * from ProgUnitPrivilegeScripter, and the diff parameter is not read here.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    internal class UserProgUnitPrivilegesScripter
    {
        internal static RegionCollection ScriptAlterObject(UserProgUnitPrivilegesDifference diff, List<ProgUnitPrivilegeDifference> privilegeDifferences, SyncScriptInformation scriptInfo)
        {
            var grantRegion = new Region(RegionNames.Grants);

            // For the moment, simplistically delete everything in target then add from source
            foreach (var privilegeDifference in privilegeDifferences)
            {
                // An empty list still returns a collection holding one empty grants region.
                switch (privilegeDifference.ComparisonStatus)
                {
                    case ComparisonStatus.OnlyInTarget:
                        grantRegion.AddStatement(ProgUnitPrivilegeScripter.GetRevokeScript(privilegeDifference.ObjectInTarget, scriptInfo));
                        break;

                    case ComparisonStatus.OnlyInSource:
                        grantRegion.AddStatement(ProgUnitPrivilegeScripter.GetGrantScript(privilegeDifference.ObjectInSource, scriptInfo));
                        break;

                    case ComparisonStatus.Different:
                        // The target's privilege is revoked before the source's is granted, so the
                        // grant is what remains in place after the script runs.
                        grantRegion.AddStatement(ProgUnitPrivilegeScripter.GetRevokeScript(privilegeDifference.ObjectInTarget, scriptInfo));
                        grantRegion.AddStatement(ProgUnitPrivilegeScripter.GetGrantScript(privilegeDifference.ObjectInSource, scriptInfo));
                        break;

                    case ComparisonStatus.Equal:
                        //Do nothing
                        break;

                    default:
                        // Any status other than the four handled here stops scripting with an
                        // exception rather than being skipped.
                        throw new NotImplementedException("UserProgUnitPrivilegesScripter: Unknown comparison status");
                }
            }

            return new RegionCollection { grantRegion };
        }
    }
}
