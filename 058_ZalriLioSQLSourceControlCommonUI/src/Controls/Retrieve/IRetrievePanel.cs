/*
 * Retrieve panel contract: shown through Visible, and enabled from two flags, selected changes and
 * an updatable database.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve;

internal interface IRetrievePanel
{
    void EnableControls(bool hasSelectedChanges, bool isUpdatableDatabase);
    bool Visible { get; set; }
}
