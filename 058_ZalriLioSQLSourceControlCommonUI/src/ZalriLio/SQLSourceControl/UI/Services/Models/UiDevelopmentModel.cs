namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// The development model the user last chose when linking: each developer on a dedicated
    /// database, or one database shared by the team; AdvancedWorkflows is the preference's default.
    /// </summary>
    public enum UiDevelopmentModel
    {
        AdvancedWorkflows,
        Dedicated,
        Shared
    }
}
