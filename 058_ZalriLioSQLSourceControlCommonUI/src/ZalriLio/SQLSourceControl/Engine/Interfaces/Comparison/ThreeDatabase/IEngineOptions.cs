namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The engine's options, as the add-in reads them.
    /// </summary>
    public interface IEngineOptions : ZalriLio.Vcs.Definitions.Interfaces.IVcsOptions
    {
        bool EnableObjectLocking { get; }

        /// <summary>
        /// The levels the add-in logs at, set once at start.
        /// </summary>
        ZalriLio.Shared.Utils.Logging.LogLevel LogLevel { get; }
    }
}
