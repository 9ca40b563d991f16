namespace ZalriLio.Vcs.Common.Generic.Hooks
{
    /// <summary>
    /// A command-line hooks configuration: the commands a working folder is moved to and from
    /// source control with, shown to the user by its Name.
    /// </summary>
    public interface IGenericHooksConfigFile
    {
        string Name { get; }
    }
}
