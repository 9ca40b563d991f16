/*
 * Delegate type for handlers of documentation-key events.
 */
namespace Reflector.Application.UserInterface
{
    delegate void DocumentationKeyEventHandler(object sender, DocumentationKeyEventArgs e);
}
