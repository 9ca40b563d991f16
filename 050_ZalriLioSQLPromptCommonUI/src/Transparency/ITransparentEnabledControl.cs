/*
 * Exposes only whether a control is visible.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Transparency {
    internal interface ITransparentEnabledControl {
        bool Visible { get; }
    }
}
