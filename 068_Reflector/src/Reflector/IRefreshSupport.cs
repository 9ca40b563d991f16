/*
 * Pre- and post-refresh hooks, each given visibility and returning a bool.
 */
namespace Reflector
{
    public interface IRefreshSupport
    {
        bool DoPreRefreshActions(bool visible);
        bool DoPostRefreshActions(bool visible);
    }
}
