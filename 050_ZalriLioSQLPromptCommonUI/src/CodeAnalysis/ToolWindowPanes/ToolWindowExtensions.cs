using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes
{
    internal static class ToolWindowExtensions
    {
        /// <summary>
        /// Shows the pane and brings it forward, as the other versions of the panes call
        /// Activate(true).
        /// </summary>
        public static void Activate(this IToolWindow toolWindow) => toolWindow.Activate(true);
    }
}
