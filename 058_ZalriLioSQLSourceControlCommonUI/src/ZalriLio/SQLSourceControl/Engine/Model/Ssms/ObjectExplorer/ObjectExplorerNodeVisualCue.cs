using System.Drawing;

namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// What an object explorer node shows for its source-control state: its icon, and the tool-tip
    /// text when there is one.
    /// </summary>
    public sealed class ObjectExplorerNodeVisualCue
    {
        public ObjectExplorerNodeVisualCue(Icon icon, string text)
        {
            Icon = icon;
            Text = text;
        }

        public Icon Icon { get; }

        public string Text { get; }

        public bool HasTooltip => !string.IsNullOrEmpty(Text);
    }
}
