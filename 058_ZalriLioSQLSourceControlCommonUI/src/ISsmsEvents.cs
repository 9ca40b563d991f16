/*
 * Exposes one HookUpEvents call, to be made before any events are expected.
 */
namespace ZalriLio.SQLSourceControl.CommonUI;

public interface ISsmsEvents
{
    void HookUpEvents();
}
