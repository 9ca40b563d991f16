/*
 * Visits a script folder location and yields extra watermark text for the commit message box: a
 * resource string for a TFS location and an empty string for SVN, generic and local Git locations.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.Vcs.Definitions.Interfaces;
using ZalriLio.Vcs.Definitions.Interfaces.Git;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    internal sealed class CommitMessageAdditionalWatermarkProvider : ISrcCLocationVisitor<string>
    {
        public string Visit(Engine.Interfaces.Comparison.ThreeDatabase.Workspace.ISvnLocation svnLocation)
        {
		    return string.Empty;
        }

        public string Visit(Engine.Interfaces.Comparison.ThreeDatabase.Workspace.ITfsLocation tfsLocation)
        {
		    // Only this location kind adds text; the caller treats an empty result as no addition.
		    return Resources.CommonUI.UiStrings.UiStrings.Commit_WatermarkText_TFS;
        }

        public string Visit(Engine.Interfaces.Comparison.ThreeDatabase.Workspace.IGenericLocationMarker genericLocation)
        {
		    return string.Empty;
        }

	    public string Visit(IGitLocalLocation gitLocalLocation)
	    {
	        return string.Empty;
	    }
	}
}
