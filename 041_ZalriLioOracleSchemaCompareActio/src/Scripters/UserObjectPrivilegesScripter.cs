using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils.Collections;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    /// <summary>
    /// Object privileges are revoked before they are granted. A revoke on the target side can
    /// remove privileges that compare Equal, so those are granted again.
    /// </summary>
    internal class UserObjectPrivilegesScripter
    {
        internal static RegionCollection ScriptAlterObject(UserObjectPrivilegesDifference diff, List<PrivilegeDifference> privilegeDifferences, SyncScriptInformation scriptInfo)
        {
            var grantRegion = new Region(RegionNames.Grants);

            // For the moment, simplistically delete everything in target then add from source
            var targetPrivulgesThatChange = new Set<IObjectPrivilege>();
            foreach (var privilegeDifference in privilegeDifferences)
            {
                // Only NotEqual and OnlyInTarget differences have a target privilege that must be
                // removed.
                if (privilegeDifference.ComparisonStatus == ComparisonStatus.Different || privilegeDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget)
                {
                    targetPrivulgesThatChange.AddIfNotExists(privilegeDifference.ObjectInTarget);
                }
            }

            foreach (var objectInTarget in targetPrivulgesThatChange)
            {
                grantRegion.AddStatement(ObjectPrivilegeScripter.GetRevokeScript(objectInTarget, scriptInfo));
            }

            foreach (var privilegeDifference in privilegeDifferences)
            {
                // An Equal privilege whose target object was revoked above would otherwise be
                // lost, so it is granted again.
                if (privilegeDifference.ComparisonStatus == ComparisonStatus.Equal && targetPrivulgesThatChange.Contains(privilegeDifference.ObjectInTarget))
                {
                    // If we've recreated this one, grant it again
                    grantRegion.AddStatement(ObjectPrivilegeScripter.GetGrantScript(privilegeDifference.ObjectInTarget, scriptInfo));
                }
                if (privilegeDifference.ComparisonStatus == ComparisonStatus.OnlyInSource || privilegeDifference.ComparisonStatus == ComparisonStatus.Different)
                {
                    // If the grantee is reported missing in the target and the issue is resolved
                    // any way other than Include, the grant is skipped. This avoids granting to a
                    // user the script will not have.
                    if (scriptInfo.Issues.TryGetValue(privilegeDifference.ObjectInSource.Grantee, ScriptConfig.IssueType.TargetUserDoesNotExist, out var i)
                        && i.ResolutionType != Shared.Utils.ResolutionType.Include)
                    {
                        continue;
                    }
                    grantRegion.AddStatement(ObjectPrivilegeScripter.GetGrantScript(privilegeDifference.ObjectInSource, scriptInfo));
                }
            }

            return new RegionCollection { grantRegion };
        }
    }
}
