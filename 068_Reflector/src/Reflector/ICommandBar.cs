/*
 * A command bar is a settable identifier plus a read-only item collection.
 */
namespace Reflector
{
    public interface ICommandBar
    {
        string Identifier { get; set; }
        ICommandBarItemCollection Items { get; }
    }
}
