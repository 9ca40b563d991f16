namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDatabaseProjectFolder : IDatabaseProjectItem
    {
    }
}
