namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDatabaseProjectFile : IDatabaseProjectItem
    {
        long FileSize { get; }
    }
}
