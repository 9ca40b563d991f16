/*
 * Host lifecycle hooks: one after startup completes, one when shutdown begins.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface IAddinEventHandler
{
    void OnStartupComplete();

    void OnBeginShutdown();
}
