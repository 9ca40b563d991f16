/*
 * Window adding a caption flag, refresh hooks and closeable behaviour.
 */
namespace Reflector
{
    public interface IWindow2 : IWindow, ICloseable
    {
        bool ShowCaption { get; }
        IRefreshSupport RefreshSupport { get; }
    }
}
