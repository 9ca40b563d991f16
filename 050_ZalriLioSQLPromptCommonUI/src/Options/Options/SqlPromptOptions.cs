using System;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using ZalriLio.SqlPrompt.Options.TabHistory;
using ZalriLio.SqlPrompt.Options.UI;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SqlPrompt.Options
{
    /// <summary>
    /// SQL Prompt Options is one class that is an accumulation
    /// of UI and Engine Options
    /// </summary>
    public class SqlPromptOptions : IDisposable
    {
        /// <summary>
        /// Protected, so outside code reaches this only through Load.
        /// </summary>
        protected SqlPromptOptions()
        {
            UI = new UIOptionsLoader().Load();
            Engine = EngineOptions.Load();
            Layout = LayoutOptions.Load();
            TabHistory = TabMagicOptions.Load();
        }

        public UIOptions UI { get; }
        public EngineOptions Engine { get; set; }
        public LayoutOptions Layout { get; }
        public TabMagicOptions TabHistory { get; }
        public ColoringSettings Coloring { get; } = new ColoringSettings();

        /// <summary>
        /// Saves each option set in turn; a throw from one saver leaves the later sets unsaved.
        /// </summary>
        public void SaveOptions()
        {
            Engine.SaveOptions();
            new UIOptionsSaver().Save(UI);
            Layout.SaveOptions();
            TabHistory.SaveOptions();
        }

        public static SqlPromptOptions Load()
        {
            return new SqlPromptOptions();
        }

        #region IDisposible

        // Public implementation of Dispose pattern callable by consumers
        public void Dispose()
        {
            // Only UIOptions is disposed; the other option sets are left as they are.
            UI.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Writes every option set; the options form calls it once the staged values are copied back.
    /// </summary>
    public interface ISqlPromptOptionsSaver
    {
        void Save(SqlPromptOptions options);
    }

    public sealed class SqlPromptOptionsSaver : ISqlPromptOptionsSaver
    {
        public void Save(SqlPromptOptions options)
        {
            options.SaveOptions();
        }
    }
}
