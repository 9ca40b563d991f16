namespace ZalriLio.Vcs.Definitions.Interfaces
{
    /// <summary>
    /// The engine options as the source-control screens receive them (the engine's options object
    /// is bound to this with its other option interfaces); nothing is read through it yet.
    /// </summary>
    public interface IVcsOptions
    {
    }
}
