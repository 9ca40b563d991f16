/*
 * Delegate type for handlers of a navigating event.
 */
namespace Reflector.Application
{
    delegate void NavigatingEventHandler(object sender, NavigatingEventArgs e);
}
