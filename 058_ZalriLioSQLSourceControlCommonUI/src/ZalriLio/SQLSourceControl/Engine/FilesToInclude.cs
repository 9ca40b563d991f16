namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// The add-in's IFilesToInclude, bound by SqlSourceControlModule; nothing in the tree calls a
    /// member of it yet.
    /// </summary>
    public class FilesToInclude : Vcs.Definitions.Interfaces.IFilesToInclude
    {
    }
}
