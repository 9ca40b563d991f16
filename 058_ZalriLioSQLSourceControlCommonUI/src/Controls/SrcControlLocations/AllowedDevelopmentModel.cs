namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// The development models a kind of source-control location allows; the zero value allows
    /// no choice, and the development-model section is hidden.
    /// </summary>
    internal enum AllowedDevelopmentModel
    {
        SharedOnly = 1,
        DedicatedOnly = 2,
        SharedAndDedicated = SharedOnly | DedicatedOnly
    }
}
