/*
 * Delegate type for handlers of a vetoable routed event.
 */
namespace Reflector.Application.UserInterface.ComponentModel
{
    delegate void VetoableRoutedEventHandler(object sender, VetoableRoutedEventArgs args);
}
