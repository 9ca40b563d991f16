using ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SqlPrompt.Engine.Options;
using ZalriLio.Shared.Utils.Logging;
using OptionsBase = ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling.OptionsBase;

namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// The engine's options (written from the callers: PersistenceModule loads one set through
    /// Options.Load and binds it to the engine, source-control and polling option interfaces; the
    /// set-up reads AllowMultipleSsms and saves it). Defaults come from the OptionAttribute on each
    /// property, as in UIOptions.
    /// </summary>
    public abstract class EngineOptions :
        OptionsBase,
        IEngineOptions,
        Vcs.Definitions.Interfaces.IVcsOptions,
        IDatabasePollingOptions
    {
        [OptionAttribute(DefaultValue = false)]
        public abstract bool EnableObjectLocking { get; set; }

        [OptionAttribute(DefaultValue = ZalriLio.Shared.Utils.Logging.LogLevel.Default)]
        public abstract LogLevel LogLevel { get; set; }

        /// <summary>
        /// When false, only the first studio instance runs the add-in; the others show the
        /// multiple-instance pane.
        /// </summary>
        [OptionAttribute(DefaultValue = false)]
        public abstract bool AllowMultipleSsms { get; set; }
    }
}
