/*
 * Commit panel contract: clear the message text, show or enable the panel, and react to parent
 * visibility or bound-value changes.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;

internal interface ICheckinPanel
{
    void ClearCommitText();

    bool Visible { get; set; }
    bool Enabled { get; set; }

    void EnableControls(bool hasSelectedChanges);

    void ParentVisibilityChanged(bool parentIsVisible);

    void OnCommitListBoundValueChanged();
}
