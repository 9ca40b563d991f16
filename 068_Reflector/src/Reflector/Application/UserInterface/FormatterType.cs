/*
 * Output formatter kinds: plain text, rich text or HTML.
 */
namespace Reflector.Application.UserInterface
{
    enum FormatterType
    {
        Text,
        RichText,
        Html
    }
}
