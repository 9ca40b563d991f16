using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    /// <summary>
    /// Each method returns a collection holding exactly one TableProperties region, which has no
    /// statements when nothing differs or the target version is too low.
    /// </summary>
    internal static class TableDifferenceScripter
    {
        internal static RegionCollection AlterTableProperties(TableDifference td, IScriptInformation scriptInfo)
        {
            var tableAlterRegion = new Region(RegionNames.TableProperties);
            
            // The version is compared as an integer, so 110 and above means Oracle 11 or later. On
            // older targets a read-only difference is ignored and never scripted.
            if (td.ReadonlyDifferent && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG) // Oracle 11 and above only
            {
                // The desired state comes from the source table, so the target ends up with the
                // source's read-only setting.
                tableAlterRegion.AddStatement(TableScripter.GetAlterTableReadOnly(td.ObjectInSource, td.ObjectInSource.Readonly, scriptInfo));
            }

            if (td.TableLockDifferent)
            {
                // A table lock difference is scripted whatever the target version.
                tableAlterRegion.AddStatement(TableScripter.GetAlterTableLocks(td.ObjectInSource, td.ObjectInSource.TableLock, scriptInfo));
            }

            return new RegionCollection
            {
                tableAlterRegion
            };
        }

        internal static RegionCollection AlterTableIlmProperties(TableDifference td, IScriptInformation scriptInfo)
        {
            var tableAlterRegion = new Region(RegionNames.TableProperties);
            AddAlterIlmPolicyStatements(td, scriptInfo, tableAlterRegion);

            return new RegionCollection
            {
                tableAlterRegion
            };
        }

        /// <summary>
        /// Oracle gives a policy name to individual ILM policies and they must all be unique for an ILM Policy.
        /// This causes an issue with renaming, where you may have the situation where you wish to rename ILMPolicy
        /// ILM1 to ILM2 and ILM2 to ILM1.  If we take the approach of directly renaming the ILMPolicies then the first
        /// rename will fail due to duplicate policy names. To avoid this issue we first disable all ILMPolicies
        /// and then create any that are missing or out of sync (this includes any old policies we intend to rename).
        /// This is done by disabling by use of the boolean 'didCreateDisabledPolicy'. If this is the case we
        /// need perform any enables, otherwise all ILMPolicies on the database will be disabled.
        /// </summary>
        private static void AddAlterIlmPolicyStatements(TableDifference td, IScriptInformation scriptInfo, Region r)
        {
            // Apply any deletions
            foreach (var pd in td.IlmPolicies.Where(x => x.NeedsToBeDeleted()))
            {
                r.AddStatement(TableScripter.GetAlterTableDeleteIlmPolicy(td, pd, scriptInfo));
            }

            // Apply the create/disable return whether we did a disable
            var didCreateDisabledPolicy = false;
            // Any policy that must be created disabled switches the method into disable-everything
            // mode for this table.
            foreach (var pd in td.IlmPolicies.Where(x => x.NeedsToBeCreatedDisabled()))
            {
                didCreateDisabledPolicy = true;
                r.AddStatement(TableScripter.GetAlterTableCreateIlmPolicy(td, pd, scriptInfo));
            }

            // Disable all the ilm policies
            if (didCreateDisabledPolicy)
            {
                // One statement disables every policy on the table. The per-policy disables are
                // then unnecessary, so they are only used in the branch below.
                r.AddStatement(TableScripter.GetDisableIlmPolicies(td.ObjectInSource, scriptInfo));
            }
            else
            {
                // If we did not create any we can apply just the disables as needed
                foreach (var pd in td.IlmPolicies.Where(x => x.NeedsToBeDisabled()))
                {
                    r.AddStatement(TableScripter.GetAlterTableDisableIlmPolicy(td, pd, scriptInfo));
                }
            }

            // Apply the enables, this includes ILMPolicies that are currently disabled but in sync
            // They need to be re-enabled if there were previously any that were out of sync to ensure they are not
            // left in a disabled state.
            foreach (var pd in td.IlmPolicies.Where(x => x.NeedsToBeEnabled() || didCreateDisabledPolicy && x.NeedsToBeReEnabledIfAllDisabled()))
            {
                // When everything was disabled, policies that were already in sync but enabled
                // must be switched back on here, or they stay disabled.
                r.AddStatement(TableScripter.GetAlterTableEnableIlmPolicy(td, pd, scriptInfo));
            }

            // Apply the create/enables
            foreach (var pd in td.IlmPolicies.Where(x => x.NeedsToBeCreatedEnabled()))
            {
                // Enabled creates come last, after all disables, so a new policy cannot collide by
                // name with an old one that is still active.
                r.AddStatement(TableScripter.GetAlterTableCreateIlmPolicy(td, pd, scriptInfo));
            }
        }

        /// <summary>
        /// Drop and create are separate entry points, so the caller can run all drops before all
        /// creates.
        /// </summary>
        internal static RegionCollection DropTablePeriodForProperties(TableDifference td, IScriptInformation scriptInfo)
        {
            var tableAlterRegion = new Region(RegionNames.TableProperties);

            // Property does not exist before 12c.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                AddDropPeriodForStatements(td, scriptInfo, tableAlterRegion);
            }
           
            return new RegionCollection
            {
                tableAlterRegion
            };
        }

        internal static RegionCollection CreateTablePeriodForProperties(TableDifference td, IScriptInformation scriptInfo)
        {
            var tableAlterRegion = new Region(RegionNames.TableProperties);

            // Property does not exist before 12c.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                AddCreatePeriodForStatements(td, scriptInfo, tableAlterRegion);
            }

            return new RegionCollection
            {
                tableAlterRegion
            };
        }

        private static void AddDropPeriodForStatements(TableDifference td, IScriptInformation scriptInfo, Region r)
        {

            // A period only in the target is dropped using the target's own table and period
            // definitions.
            foreach (var pd in td.PeriodFors.Where(x => x.ComparisonStatus == Comparison.ComparisonStatus.OnlyInTarget))
            {
                r.AddStatement(TableScripter.GetDropTablePeriodFor(td.ObjectInTarget, pd.ObjectInTarget, scriptInfo));
            }

            // A changed period is dropped here and recreated in AddCreatePeriodForStatements. The
            // drop uses the source definition, so it relies on the period's identity matching on
            // both sides.
            foreach (var pd in td.PeriodFors.Where(x => x.ComparisonStatus == Comparison.ComparisonStatus.Different))
            {
                r.AddStatement(TableScripter.GetDropTablePeriodFor(td.ObjectInSource, pd.ObjectInSource, scriptInfo));
            }
        }

        private static void AddCreatePeriodForStatements(TableDifference td, IScriptInformation scriptInfo, Region r)
        {
            // Create missing period for statements
            foreach (var pd in td.PeriodFors.Where(x => x.ComparisonStatus == Comparison.ComparisonStatus.OnlyInSource))
            {
                r.AddStatement(TableScripter.GetAlterTablePeriodFor(td.ObjectInSource, pd.ObjectInSource, scriptInfo));
            }

            // This recreates periods dropped as NotEqual. It must run after
            // DropTablePeriodForProperties, or the create would clash with the existing period.
            foreach (var pd in td.PeriodFors.Where(x => x.ComparisonStatus == Comparison.ComparisonStatus.Different))
            {
                r.AddStatement(TableScripter.GetAlterTablePeriodFor(td.ObjectInSource, pd.ObjectInSource, scriptInfo));
            }
        }
    }
}
