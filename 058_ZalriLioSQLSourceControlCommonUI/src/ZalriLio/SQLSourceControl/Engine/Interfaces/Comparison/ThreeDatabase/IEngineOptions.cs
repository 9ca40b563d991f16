namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The engine's options, as the add-in reads them.
    /// </summary>
    public interface IEngineOptions
    {
        bool EnableObjectLocking { get; }
    }
}
