namespace ZalriLio.InstallerEngine.Interfaces
{
    /// <summary>
    /// A row of an MSI's LaunchCondition table: the condition, and the text shown when it fails.
    /// </summary>
    public interface IMsiLaunchCondition
    {
        string Condition { get; }

        string Description { get; }
    }
}
