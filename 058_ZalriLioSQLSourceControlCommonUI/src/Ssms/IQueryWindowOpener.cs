/*
 * Opens a query window filled with initial SQL.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface IQueryWindowOpener
{
    void OpenQueryWindow(string initialSql);
}
