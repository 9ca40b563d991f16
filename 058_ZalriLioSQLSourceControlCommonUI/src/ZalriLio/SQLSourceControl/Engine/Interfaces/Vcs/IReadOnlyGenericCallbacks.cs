namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// The prompts of the working-folder (generic) source control while it only reads (written
    /// from the callers: the add-in's read-only callbacks declare it; no file calls a member).
    /// </summary>
    public interface IReadOnlyGenericCallbacks
    {
    }

    /// <summary>
    /// The prompts of Subversion while it only reads (written from the callers: the add-in's
    /// read-only callbacks declare it; no file calls a member).
    /// </summary>
    public interface IReadOnlySvnCallbacks
    {
    }
}
