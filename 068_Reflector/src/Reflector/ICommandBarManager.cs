/*
 * Exposes the collection of command bars.
 */
namespace Reflector
{
    public interface ICommandBarManager
    {
        ICommandBarCollection CommandBars { get; }
    }
}
