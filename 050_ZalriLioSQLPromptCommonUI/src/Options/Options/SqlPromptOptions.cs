using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Options.Layout;
using ZalriLio.SqlPrompt.Options.TabHistory;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Options
{
    /// <summary>
    /// SQL Prompt Options is one class that is an accumulation
    /// of UI and Engine Options
    /// </summary>
    public class SqlPromptOptions : IDisposable, ISqlPromptOptions
    {
        /// <summary>
        /// Protected, so outside code reaches this only through Load, which also starts the
        /// settings watch; a subclass calling this directly gets no watch.
        /// </summary>
        protected SqlPromptOptions(DevelopmentEnvironment devEnvironment, ILicence license)
        {
            UIOptions = UIOptions.Load(devEnvironment, license);
            EngineOptions = new EngineOptionsLoader().Load();
            LayoutOptions = new LayoutOptionsLoader().Load();
            TabMagicOptions = new TabMagicOptionsLoader().Load();

            // Ties UIOptions to the licence's LicenseChanged event; Dispose does not unsubscribe,
            // so the licence keeps this handler alive.
            license.LicenseChanged += UIOptions.OnEnabledChanged;
        }

        private void WatchFilesForChanges()
        {
            UIOptions.WatchForSettingsChanges();
        }

        public IUIOptions IUIOptions => UIOptions;
        public UIOptions UIOptions { get; }
        public EngineOptions EngineOptions { get; set; }
        public IEngineOptions IEngineOptions => EngineOptions;
        public LayoutOptions LayoutOptions { get; }
        public ILayoutOptions ILayoutOptions => LayoutOptions;
        public ITabMagicOptions ITabMagicOptions => TabMagicOptions;
        public TabMagicOptions TabMagicOptions { get; }

        /// <summary>
        /// Saves each option set in turn; a throw from one saver leaves the later sets unsaved.
        /// </summary>
        public void SaveOptions()
        {
            new EngineOptionsSaver().Save(EngineOptions);
            UIOptions.SaveOptions();
            new LayoutOptionsSaver().Save(LayoutOptions);
            new TabMagicOptionsSaver().Save(TabMagicOptions);
        }

        /// <summary>
        /// Watching starts only after the constructor has finished loading every option set.
        /// </summary>
        public static SqlPromptOptions Load(DevelopmentEnvironment devEnvironment, ILicence license)
        {
            var sqlPromptOptions = new SqlPromptOptions(devEnvironment, license);
            sqlPromptOptions.WatchFilesForChanges();
            return sqlPromptOptions;
        }

        #region IDisposible

        // Public implementation of Dispose pattern callable by consumers
        public void Dispose()
        {
            // Only UIOptions is disposed; the other option sets are left as they are.
            UIOptions.Dispose();
        }

        #endregion
    }
}
