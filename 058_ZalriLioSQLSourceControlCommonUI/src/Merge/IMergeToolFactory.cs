/*
 * Returns the IMergeTool to use.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

internal interface IMergeToolFactory
{
    IMergeTool GetMergeTool();
}
