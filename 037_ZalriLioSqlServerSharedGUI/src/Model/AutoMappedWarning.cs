/*
 * A fixed, information-level warning that has no description, no object name and no difference;
 * ObjectImage is never assigned, so it stays null.
 */
using System.Windows.Media;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class AutoMappedWarning : IWarning
    {
        public WarningSeverity Severity => WarningSeverity.Information;

        public string Title =>
            "SQL Compare has automatically mapped columns in some tables. These tables have an automap icon next to them in the results below";

        public string Description => "";

        public bool HasDifference => false;
        public string FullyQualifiedName => "";
        public ImageSource ObjectImage { get; }
        public bool AppliesToScript => true;

        public int CompareTo(object otherObj)
        {
            // Every AutoMappedWarning compares equal to another, and to any other object it
            // returns 1, so in an ascending sort it comes after them.
            return !(otherObj is AutoMappedWarning) ? 1 : 0;
        }
    }
}
