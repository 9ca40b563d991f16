/*
 * Generic service lookup; the class constraint limits it to reference types.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface ISsmsServiceLocator
{
    T GetService<T>() where T : class;
}
