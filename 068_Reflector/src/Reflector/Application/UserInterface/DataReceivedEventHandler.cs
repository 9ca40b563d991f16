/*
 * Delegate type for handlers of a data-received event.
 */
namespace Reflector.Application.UserInterface
{
    delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
