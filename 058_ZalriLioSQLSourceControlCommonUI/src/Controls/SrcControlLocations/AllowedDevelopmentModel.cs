namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;

/// <summary>
/// None means the source control system can link neither shared nor dedicated databases.
/// </summary>
internal enum AllowedDevelopmentModel
{
    None,
    SharedOnly,
    DedicatedOnly,
    SharedAndDedicated
}
