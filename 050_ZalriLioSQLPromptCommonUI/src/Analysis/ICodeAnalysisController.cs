using System;

namespace ZalriLio.SqlPrompt.Analysis.Engine
{
    /// <summary>
    /// Tells the code-analysis views that analysis was switched on or off, or that its rule
    /// settings changed (RulesSettingsChanged arguments carry the rule lists).
    /// </summary>
    public interface ICodeAnalysisController
    {
        event EventHandler CodeAnalysisSettingsChanged;

        void InvokeCodeAnalysisEnabledChanged();

        void InvokeCodeAnalysisSettingsChanged(object sender, EventArgs args);
    }
}
