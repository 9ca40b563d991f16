namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// One source-control system's part of the add-in, handed to VcsObjectFactoryInitializer at
    /// start (written from the caller).
    /// </summary>
    public interface IVcsModule
    {
    }
}
