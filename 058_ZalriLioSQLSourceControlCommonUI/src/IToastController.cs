/*
 * Commit-complete and commit-failed toasts per connection, with the same signatures as the toast
 * methods of IShowViewController.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IToastController
{
    void ShowCommitCompleteToast(IDatabaseConnection connection);
    void ShowCommitFailedToast(IDatabaseConnection connection);
}
