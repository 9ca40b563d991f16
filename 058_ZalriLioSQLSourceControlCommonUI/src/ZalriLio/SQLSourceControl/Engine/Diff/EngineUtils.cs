using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Names and orderings of engine values for display.
    /// </summary>
    public static class EngineUtils
    {
        /// <summary>
        /// The most severe first: High, Medium, Low, Information. Any other value throws.
        /// </summary>
        public static int GetSortIndexFor(WarningSeverity warningSeverity)
        {
            switch (warningSeverity)
            {
                case WarningSeverity.High:
                    return 0;
                case WarningSeverity.Medium:
                    return 1;
                case WarningSeverity.Low:
                    return 2;
                case WarningSeverity.Information:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException("warningSeverity");
            }
        }

        public static string GetNameFor(WarningSeverity warningSeverity)
        {
            GetSortIndexFor(warningSeverity);
            return warningSeverity.ToString();
        }

        /// <summary>
        /// Object types sort in the order PresentableObjectType declares them.
        /// </summary>
        public static int GetSortIndexFor(PresentableObjectType presentableObjectType)
        {
            return (int)presentableObjectType;
        }

        /// <summary>
        /// Filter rules pick database objects by type; the scripts, configuration and data files
        /// kept beside them, and the folders grouping them, are no object type a rule can name.
        /// </summary>
        public static bool IsRelevantToFiltering(PresentableObjectType presentableObjectType)
        {
            switch (presentableObjectType)
            {
                case PresentableObjectType.Unknown:
                case PresentableObjectType.CompareConfig:
                case PresentableObjectType.FilteringConfig:
                case PresentableObjectType.MigrationScript:
                case PresentableObjectType.PreDataScript:
                case PresentableObjectType.PostDataScript:
                case PresentableObjectType.StaticData:
                case PresentableObjectType.DataTypes:
                case PresentableObjectType.Framework:
                case PresentableObjectType.History:
                case PresentableObjectType.Migration:
                case PresentableObjectType.PreMigration:
                case PresentableObjectType.PostMigration:
                case PresentableObjectType.Programmability:
                case PresentableObjectType.Tables:
                    return false;
                default:
                    return true;
            }
        }

        public static WarningSeverity MaximumWarningSeverity(IEnumerable<IWarning> warnings)
        {
            return warnings.Select(w => w.WarningSeverity).OrderBy(GetSortIndexFor).First();
        }

        /// <summary>A conflict counts as resolved once either side has been chosen.</summary>
        public static bool IsResolved(Model.Comparison.ThreeDatabase.ConflictResolution conflictResolution)
        {
            return conflictResolution != Model.Comparison.ThreeDatabase.ConflictResolution.None;
        }
    }
}
