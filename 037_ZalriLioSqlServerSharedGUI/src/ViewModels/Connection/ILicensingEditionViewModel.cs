namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    /// <summary>
    /// View model that encapsulates licensing edition status
    /// </summary>
    public interface ILicensingEditionViewModel
    {
        /// <summary>
        /// Whether pro features are enabled, and whether the pro badge is shown.
        /// </summary>
        bool EnableProFeatures { get; }
        bool ShowProRosette { get; }
    }
}
