using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// What the link dialog hands to the view controller: the database, where it goes in
    /// source control, the development model and the log message for the first commit.
    /// </summary>
    internal sealed class DatabaseLinkingDetails : IDatabaseLinkingDetails
    {
        public DatabaseLinkingDetails(IDatabaseConnection databaseConnection, ISrcCLocations locations, DevelopmentModel devModel, string logMessage)
        {
            DatabaseConnection = databaseConnection;
            Locations = locations;
            DevModel = devModel;
            LogMessage = logMessage;
        }

        public IDatabaseConnection DatabaseConnection { get; }

        public ISrcCLocations Locations { get; }

        public DevelopmentModel DevModel { get; }

        public string LogMessage { get; }
    }
}
