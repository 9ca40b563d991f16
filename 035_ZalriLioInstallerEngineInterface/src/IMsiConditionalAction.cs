/*
 * Pairs an MSI action name with the condition string attached to it.
 */
namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IMsiConditionalAction
    {
        string ActionName { get; }

        string Condition { get; }
    }
}
