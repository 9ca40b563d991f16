using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// What linking a database needs: its connection and the development model chosen.
    /// </summary>
    public interface IDatabaseLinkingDetails
    {
        IDatabaseConnection DatabaseConnection { get; }

        DevelopmentModel DevModel { get; }

        /// <summary>Where the database's scripts folder goes in source control.</summary>
        ISrcCLocations Locations { get; }
    }
}
