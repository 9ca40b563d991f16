/*
 * Shows the commit view for a connection or an object collection, and the retrieve view for an
 * object collection. Also shows commit complete or failed toasts for a connection, and object
 * locking.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface IShowViewController
{
    void ShowCommitChanges(IDatabaseConnection databaseConnection);

    void ShowCommitChanges(IDatabaseObjectCollection objectCollection);

    void ShowRetrieveChanges(IDatabaseObjectCollection objectCollection);

    void ShowCommitCompleteToast(IDatabaseConnection connection);

    void ShowCommitFailedToast(IDatabaseConnection connection);

    void ShowObjectLocking();
}
