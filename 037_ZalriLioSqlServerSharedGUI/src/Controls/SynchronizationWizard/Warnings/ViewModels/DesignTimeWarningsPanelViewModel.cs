/*
 * Supplies fixed sample warnings so the warnings panel has content at design time. It covers two
 * severities and a warning with no database object.
 */
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings.ViewModels
{
    public class DesignTimeWarningsPanelViewModel : WarningsPanelViewModel
    {
        public DesignTimeWarningsPanelViewModel()
        {
            Warnings = new[]
            {
                GetWarningAdapter("A warning title", "A warning description", WarningSeverity.Major),
                GetWarningAdapter("Another warning title", "Another warning description", WarningSeverity.Severe),
                GetWarningAdapter("A warning without an object", "This warning doesn't have a database object attached", WarningSeverity.Severe, false),
            };
        }

        /// <summary>
        /// With hasDifference set, the warning carries the table icon and a sample object name.
        /// Otherwise the icon and name are null and the final flag is false.
        /// </summary>
        private static Warning GetWarningAdapter(string title, string description, WarningSeverity severity, bool hasDifference = true)
        {
            return hasDifference? 
                new Warning(title, description, severity, ObjectTypeDescription.TableObjectTypeDescription.ObjectTypeImage, "[dbo].[MyTable]", true):
                new Warning(title, description, severity, null, null, false);
        }
    }
}
