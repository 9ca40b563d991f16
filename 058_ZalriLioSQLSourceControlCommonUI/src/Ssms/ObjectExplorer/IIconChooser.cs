using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>Chooses the icon and tool tip of an object explorer node (written from IconChooser).</summary>
    internal interface IIconChooser
    {
        ObjectExplorerNodeVisualCue GetVisualCue(ObjectExplorerNodeDetails oeNodeDetails);
    }
}
