namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// The location controls the link dialog offers, working folder first.
    /// </summary>
    internal static class LocationControlsFactory
    {
        internal static ISrcLocationControl[] ForWorkingFolder()
        {
            return new ISrcLocationControl[] { new WorkingFolderLocationControl() };
        }

        internal static ISrcLocationControl[] ForSqlSourceControl(IUIOptions uiOptions, string databaseName)
        {
            // The Subversion, Team Foundation Server and evaluation controls are not built yet
            // (see part.props); until they are, only the working folder is offered.
            return ForWorkingFolder();
        }
    }
}
